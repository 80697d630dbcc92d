// Stand-in of the native-binding part of EasyAR's Unity plug-in that the app's easyar/DetailEasyAR.cs needs (types and entry points only; the native library is not loaded).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace easyar
{
    /// <summary>
    /// Stores only the native handle and its two callbacks. EasyAR's RefBase can also be disposed
    /// to release the native object; this one has no Dispose, and nothing here calls the deleter.
    /// </summary>
    public abstract class RefBase
    {
        internal delegate void Retainer(IntPtr This, out IntPtr Return);
        internal IntPtr cdata;
        internal Action<IntPtr> deleter;
        internal Retainer retainer;

        internal RefBase(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer)
        {
            this.cdata = cdata;
            this.deleter = deleter;
            this.retainer = retainer;
        }
    }

    /// <summary>
    /// These enums have no members, unlike EasyAR's, which name each level or status. Here only the
    /// type names exist, so any value of them comes from a cast.
    /// </summary>
    internal enum LogLevel { }
    internal enum CalibrationDownloadStatus { }
    internal enum CameraState { }
    internal enum RecordStatus { }
    internal enum PermissionStatus { }
    internal enum VideoStatus { }
    [StructLayout(LayoutKind.Sequential)] internal unsafe struct Matrix44F { public fixed float data[16]; }

    /// <summary>
    /// Each of these classes only passes its handle and callbacks to RefBase and has no other
    /// members. In EasyAR such types are public classes whose methods call into the native library.
    /// </summary>
    internal class ObjectTargetParameters : RefBase { internal ObjectTargetParameters(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ObjectTarget : RefBase { internal ObjectTarget(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ObjectTrackerResult : RefBase { internal ObjectTrackerResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ObjectTracker : RefBase { internal ObjectTracker(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class CalibrationDownloader : RefBase { internal CalibrationDownloader(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class CloudRecognizationResult : RefBase { internal CloudRecognizationResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    public partial class CloudRecognizer : RefBase { internal CloudRecognizer(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class Buffer : RefBase { internal Buffer(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class BufferDictionary : RefBase { internal BufferDictionary(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class BufferPool : RefBase { internal BufferPool(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class CameraParameters : RefBase { internal CameraParameters(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class Image : RefBase { internal Image(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class DenseSpatialMap : RefBase { internal DenseSpatialMap(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SceneMesh : RefBase { internal SceneMesh(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ARCoreCameraDevice : RefBase { internal ARCoreCameraDevice(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ARKitCameraDevice : RefBase { internal ARKitCameraDevice(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    public partial class CameraDevice : RefBase { internal CameraDevice(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SurfaceTrackerResult : RefBase { internal SurfaceTrackerResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SurfaceTracker : RefBase { internal SurfaceTracker(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class MotionTrackerCameraDevice : RefBase { internal MotionTrackerCameraDevice(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameRecorder : RefBase { internal InputFrameRecorder(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFramePlayer : RefBase { internal InputFramePlayer(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class CallbackScheduler : RefBase { internal CallbackScheduler(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class DelayedCallbackScheduler : RefBase { internal DelayedCallbackScheduler(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ImmediateCallbackScheduler : RefBase { internal ImmediateCallbackScheduler(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ImageTargetParameters : RefBase { internal ImageTargetParameters(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ImageTarget : RefBase { internal ImageTarget(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ImageTrackerResult : RefBase { internal ImageTrackerResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class ImageTracker : RefBase { internal ImageTracker(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class Recorder : RefBase { internal Recorder(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class RecorderConfiguration : RefBase { internal RecorderConfiguration(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SparseSpatialMapResult : RefBase { internal SparseSpatialMapResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class PlaneData : RefBase { internal PlaneData(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SparseSpatialMapConfig : RefBase { internal SparseSpatialMapConfig(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SparseSpatialMap : RefBase { internal SparseSpatialMap(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SparseSpatialMapManager : RefBase { internal SparseSpatialMapManager(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class VideoPlayer : RefBase { internal VideoPlayer(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SignalSink : RefBase { internal SignalSink(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class SignalSource : RefBase { internal SignalSource(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameSink : RefBase { internal InputFrameSink(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameSource : RefBase { internal InputFrameSource(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrameSink : RefBase { internal OutputFrameSink(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrameSource : RefBase { internal OutputFrameSource(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class FeedbackFrameSink : RefBase { internal FeedbackFrameSink(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class FeedbackFrameSource : RefBase { internal FeedbackFrameSource(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameFork : RefBase { internal InputFrameFork(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrameFork : RefBase { internal OutputFrameFork(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrameJoin : RefBase { internal OutputFrameJoin(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class FeedbackFrameFork : RefBase { internal FeedbackFrameFork(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameThrottler : RefBase { internal InputFrameThrottler(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrameBuffer : RefBase { internal OutputFrameBuffer(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameToOutputFrameAdapter : RefBase { internal InputFrameToOutputFrameAdapter(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrameToFeedbackFrameAdapter : RefBase { internal InputFrameToFeedbackFrameAdapter(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class InputFrame : RefBase { internal InputFrame(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class FrameFilterResult : RefBase { internal FrameFilterResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class OutputFrame : RefBase { internal OutputFrame(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class FeedbackFrame : RefBase { internal FeedbackFrame(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class Target : RefBase { internal Target(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class TargetInstance : RefBase { internal TargetInstance(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class TargetTrackerResult : RefBase { internal TargetTrackerResult(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }
    internal class TextureId : RefBase { internal TextureId(IntPtr cdata, Action<IntPtr> deleter, Retainer retainer) : base(cdata, deleter, retainer) { } }

    internal static partial class Detail
    {
        private const string Lib = "EasyAR";
        /// <summary>
        /// Never filled here, so it stays null and any lookup throws. In EasyAR this table maps
        /// each type name to a constructor that wraps a handle with that type's dtor and retain
        /// entry points.
        /// </summary>
        public static Dictionary<string, Func<IntPtr, RefBase>> TypeNameToConstructor;

        public partial struct FunctorOfVoidFromOutputFrame
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, IntPtr arg0, out IntPtr exception);
        }
        public struct FunctorOfVoidFromRecordStatusAndString
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, RecordStatus arg0, IntPtr arg1, out IntPtr exception);
            public IntPtr _state; public FunctionDelegate _func; public DestroyDelegate _destroy;
        }
        public struct FunctorOfVoidFromPermissionStatusAndString
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, PermissionStatus arg0, IntPtr arg1, out IntPtr exception);
            public IntPtr _state; public FunctionDelegate _func; public DestroyDelegate _destroy;
        }
        public struct FunctorOfVoidFromVideoStatus
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, VideoStatus arg0, out IntPtr exception);
            public IntPtr _state; public FunctionDelegate _func; public DestroyDelegate _destroy;
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTargetParameters__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTargetParameters__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTarget__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTarget__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTrackerResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTrackerResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTracker__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ObjectTracker__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CalibrationDownloader__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CalibrationDownloader__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CloudRecognizationResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CloudRecognizationResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CloudRecognizer__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CloudRecognizer__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Buffer__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Buffer__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_BufferDictionary__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_BufferDictionary__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_BufferPool__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_BufferPool__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CameraParameters__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CameraParameters__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Image__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Image__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_DenseSpatialMap__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_DenseSpatialMap__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SceneMesh__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SceneMesh__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ARCoreCameraDevice__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ARCoreCameraDevice__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ARKitCameraDevice__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ARKitCameraDevice__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CameraDevice__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CameraDevice__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SurfaceTrackerResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SurfaceTrackerResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SurfaceTracker__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SurfaceTracker__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_MotionTrackerCameraDevice__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_MotionTrackerCameraDevice__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameRecorder__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameRecorder__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFramePlayer__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFramePlayer__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CallbackScheduler__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_CallbackScheduler__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_DelayedCallbackScheduler__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_DelayedCallbackScheduler__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImmediateCallbackScheduler__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImmediateCallbackScheduler__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTargetParameters__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTargetParameters__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTarget__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTarget__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTrackerResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTrackerResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTracker__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_ImageTracker__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Recorder__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Recorder__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_RecorderConfiguration__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_RecorderConfiguration__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_PlaneData__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_PlaneData__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapConfig__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapConfig__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMap__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMap__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapManager__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SparseSpatialMapManager__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_VideoPlayer__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_VideoPlayer__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SignalSink__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SignalSink__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SignalSource__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_SignalSource__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameSink__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameSink__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameSource__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameSource__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameSink__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameSink__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameSource__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameSource__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameSink__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameSink__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameSource__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameSource__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameFork__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameFork__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameFork__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameFork__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameJoin__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameJoin__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameFork__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrameFork__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameThrottler__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameThrottler__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameBuffer__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrameBuffer__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameToOutputFrameAdapter__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameToOutputFrameAdapter__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameToFeedbackFrameAdapter__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrameToFeedbackFrameAdapter__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrame__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_InputFrame__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FrameFilterResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FrameFilterResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrame__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_OutputFrame__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrame__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_FeedbackFrame__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Target__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_Target__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TargetInstance__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TargetInstance__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TargetTrackerResult__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TargetTrackerResult__retain(IntPtr This, out IntPtr Return);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TextureId__dtor(IntPtr This);
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)] private static extern void easyar_TextureId__retain(IntPtr This, out IntPtr Return);
    }
}
