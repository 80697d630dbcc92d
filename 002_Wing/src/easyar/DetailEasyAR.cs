/*
 * Declares the memory layouts that managed code shares with native code, and a table that turns a
 * raw native handle into a managed wrapper given its type name. Callbacks cross the boundary as
 * functor structs, each pairing an opaque state pointer with a Cdecl function delegate and a
 * destroy delegate that both take that state. Optional values cross as a one-byte presence flag
 * followed by the value, which is a raw handle, a matrix or a whole functor. AutoRelease gathers
 * cleanup actions and runs them together on Dispose. The static constructor fills
 * TypeNameToConstructor once, before any static member of Detail is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace easyar
{
internal static partial class Detail
{
    /// <summary>
    /// This is the simplest callback shape: the function takes only the state and reports failure
    /// through its out pointer. C# structs default to sequential layout, so the field order _state,
    /// _func, _destroy is the order native code reads, and reordering or inserting fields changes
    /// what it sees.
    /// </summary>
    public struct FunctorOfVoid
    {
        /// <summary>
        /// Cdecl lets the runtime marshal this delegate as a plain function pointer with the C
        /// calling convention. It gets back the same state pointer held in _state.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The exception out parameter is how a failure is handed back across the boundary instead
        /// of a managed throw. C# requires the callback body to assign it on every return path.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, out IntPtr exception);
        /// <summary>
        /// This is an opaque pointer-sized value given back as the first argument of both
        /// delegates. Its meaning belongs to whoever built the functor.
        /// </summary>
        public IntPtr _state;
        /// <summary>
        /// A delegate field is marshalled as a function pointer. The managed delegate must stay
        /// reachable for as long as native code may call it, because the garbage collector does not
        /// track the native copy.
        /// </summary>
        public FunctionDelegate _func;
        /// <summary>
        /// This is the cleanup entry point, paired with _func and taking the same state.
        /// </summary>
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromBool
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// MarshalAs I1 makes the bool a single byte. Default bool marshalling in platform invoke
        /// uses four bytes, which would shift every argument after it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, [MarshalAs(UnmanagedType.I1)]bool arg0, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    /// <summary>
    /// This has the same three-field layout as the functors above. Only the callback's argument
    /// list differs, here a flag followed by one string.
    /// </summary>
    public struct FunctorOfVoidFromBoolAndString
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The string arrives as a raw IntPtr rather than a marshalled string, so no automatic
        /// conversion happens and reading its text is left to the callback body.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, [MarshalAs(UnmanagedType.I1)]bool arg0, IntPtr arg1, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromBoolAndStringAndString
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// Both strings are raw pointers, handled the same way as the single string in the previous
        /// functor.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, [MarshalAs(UnmanagedType.I1)]bool arg0, IntPtr arg1, IntPtr arg2, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromLogLevelAndString
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The LogLevel enum is passed by value as its underlying integer, and the message comes
        /// after it as a raw string pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, LogLevel arg0, IntPtr arg1, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromCalibrationDownloadStatusAndOptionalOfString
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The second argument is passed by value as the OptionalOfString struct below, a flag byte
        /// and a string pointer. A false flag means there is no string to read.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, CalibrationDownloadStatus arg0, Detail.OptionalOfString arg1, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromCloudRecognizationResult
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The result object is a raw handle. Turning it into a managed object is left to the
        /// callback body.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, IntPtr arg0, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromCameraState
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// CameraState is passed by value as its underlying integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, CameraState arg0, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromInputFrame
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// This has the same signature shape as the cloud result and feedback frame functors. The
        /// separate struct types keep one kind of callback from being assigned where another is
        /// expected.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, IntPtr arg0, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public struct FunctorOfVoidFromFeedbackFrame
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The frame handle is an IntPtr, like the input frame functor, and only the struct type
        /// tells the two apart.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, IntPtr arg0, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    public partial struct FunctorOfVoidFromOutputFrame
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// The fields match the other functors in name and order, so native code reads this struct
        /// the same way.
        /// </summary>
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    /// <summary>
    /// This is the only functor here that produces a value: it takes a list of output frames and
    /// yields one output frame.
    /// </summary>
    public struct FunctorOfOutputFrameFromListOfOutputFrame
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DestroyDelegate(IntPtr _state);
        /// <summary>
        /// arg0 is the list handle. The chosen frame is returned through the out Return handle, set
        /// alongside exception, because the native signature returns nothing directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void FunctionDelegate(IntPtr state, IntPtr arg0, out IntPtr Return, out IntPtr exception);
        public IntPtr _state;
        public FunctionDelegate _func;
        public DestroyDelegate _destroy;
    }
    /// <summary>
    /// has_value_ is a byte rather than a bool so the flag takes exactly one byte in the sequential
    /// layout. The runtime pads after it so the pointer-sized value is aligned, for example to
    /// offset 8 on a 64-bit process. The getter treats any nonzero byte as present and the setter
    /// writes only 0 or 1, so a raw 2 reads as true and writing true stores 1.
    /// </summary>
    public struct OptionalOfBuffer { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfImage { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFrameFilterResult { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfObjectTarget { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfTarget { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    /// <summary>
    /// value embeds the whole functor struct, so the flag is followed by its three pointer-sized
    /// fields rather than by a single handle.
    /// </summary>
    public struct OptionalOfFunctorOfVoidFromFeedbackFrame { private byte has_value_; public Detail.FunctorOfVoidFromFeedbackFrame value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromInputFrame { private byte has_value_; public Detail.FunctorOfVoidFromInputFrame value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromOutputFrame { private byte has_value_; public Detail.FunctorOfVoidFromOutputFrame value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromRecordStatusAndString { private byte has_value_; public Detail.FunctorOfVoidFromRecordStatusAndString value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfImageTarget { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    /// <summary>
    /// The matrix is stored inline by value, so the struct's size grows by the full Matrix44F
    /// rather than by one pointer.
    /// </summary>
    public struct OptionalOfMatrix44F { private byte has_value_; public Matrix44F value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfOutputFrame { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    /// <summary>
    /// value is a raw string pointer with no conversion. It is only meaningful when has_value is
    /// true.
    /// </summary>
    public struct OptionalOfString { private byte has_value_; public IntPtr value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    /// <summary>
    /// This wraps the simplest functor inline, with the same flag-then-struct layout as the other
    /// functor optionals.
    /// </summary>
    public struct OptionalOfFunctorOfVoid { private byte has_value_; public Detail.FunctorOfVoid value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromBool { private byte has_value_; public Detail.FunctorOfVoidFromBool value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromCameraState { private byte has_value_; public Detail.FunctorOfVoidFromCameraState value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromPermissionStatusAndString { private byte has_value_; public Detail.FunctorOfVoidFromPermissionStatusAndString value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    public struct OptionalOfFunctorOfVoidFromVideoStatus { private byte has_value_; public Detail.FunctorOfVoidFromVideoStatus value; public bool has_value { get { return has_value_ != 0; } set { has_value_ = (byte)(value ? 1 : 0); } } }
    /// <summary>
    /// This collects cleanup actions during a block of work and runs them all at once when
    /// disposed, typically from a using statement. It does not own the objects themselves, only the
    /// actions that release them.
    /// </summary>
    public class AutoRelease : IDisposable
    {
        /// <summary>
        /// The list is created lazily. It stays null until the first Add, so an instance that
        /// registers nothing allocates nothing.
        /// </summary>
        List<Action> actions;
        /// <summary>
        /// This registers an arbitrary cleanup action unconditionally, with no check on what it
        /// does.
        /// </summary>
        public void Add(Action deleter)
        {
            // This creates the list on first use, so Dispose has to handle the null case.
            if (actions == null) { actions = new List<Action>(); }
            actions.Add(deleter);
        }
        /// <summary>
        /// p is returned unchanged, so a call can wrap an expression inline, for example passing
        /// ar.Add(handle, release) straight as an argument while the release is queued for Dispose.
        /// </summary>
        public T Add<T>(T p, Action<T> deleter)
        {
            // A p equal to default(T), such as IntPtr.Zero, is returned without registering
            // anything, so no deleter is ever run on an empty value.
            if (p.Equals(default(T))) { return p; }
            if (actions == null) { actions = new List<Action>(); }
            // The lambda captures p, so the deleter later receives exactly the value passed in
            // here.
            actions.Add(() => deleter(p));
            return p;
        }
        /// <summary>
        /// The actions run in the order they were added, not in reverse. This matters when a later
        /// resource depends on an earlier one.
        /// </summary>
        public void Dispose()
        {
            if (actions != null)
            {
                // Each action is invoked once in turn, and an exception from one stops the
                // remaining ones.
                foreach (var f in actions) { f(); }
                // Clearing the list makes a second Dispose a no-op and lets the captured closures
                // be collected. The instance can then be reused with fresh Adds.
                actions = null;
            }
        }
    }

    /// <summary>
    /// The static constructor runs once, before the first access to any static member of Detail, so
    /// the table is filled before any lookup.
    /// </summary>
    static Detail()
    {
        // Each key is a type name and each value is a factory that takes a raw handle and builds
        // the matching wrapper, passing that type's own __dtor and __retain functions so the
        // wrapper can release and retain the handle it was given. A new wrapper type needs its own
        // entry here with its name, constructor and function pair. Reading the dictionary through
        // its indexer with a name that is not listed throws KeyNotFoundException.
        TypeNameToConstructor = new Dictionary<string, Func<IntPtr, RefBase>>()
        {
            {"ObjectTargetParameters", (cdata) => new ObjectTargetParameters(cdata, easyar_ObjectTargetParameters__dtor, easyar_ObjectTargetParameters__retain)},
            {"ObjectTarget", (cdata) => new ObjectTarget(cdata, easyar_ObjectTarget__dtor, easyar_ObjectTarget__retain)},
            {"ObjectTrackerResult", (cdata) => new ObjectTrackerResult(cdata, easyar_ObjectTrackerResult__dtor, easyar_ObjectTrackerResult__retain)},
            {"ObjectTracker", (cdata) => new ObjectTracker(cdata, easyar_ObjectTracker__dtor, easyar_ObjectTracker__retain)},
            {"CalibrationDownloader", (cdata) => new CalibrationDownloader(cdata, easyar_CalibrationDownloader__dtor, easyar_CalibrationDownloader__retain)},
            {"CloudRecognizationResult", (cdata) => new CloudRecognizationResult(cdata, easyar_CloudRecognizationResult__dtor, easyar_CloudRecognizationResult__retain)},
            {"CloudRecognizer", (cdata) => new CloudRecognizer(cdata, easyar_CloudRecognizer__dtor, easyar_CloudRecognizer__retain)},
            {"Buffer", (cdata) => new Buffer(cdata, easyar_Buffer__dtor, easyar_Buffer__retain)},
            {"BufferDictionary", (cdata) => new BufferDictionary(cdata, easyar_BufferDictionary__dtor, easyar_BufferDictionary__retain)},
            {"BufferPool", (cdata) => new BufferPool(cdata, easyar_BufferPool__dtor, easyar_BufferPool__retain)},
            {"CameraParameters", (cdata) => new CameraParameters(cdata, easyar_CameraParameters__dtor, easyar_CameraParameters__retain)},
            {"Image", (cdata) => new Image(cdata, easyar_Image__dtor, easyar_Image__retain)},
            {"DenseSpatialMap", (cdata) => new DenseSpatialMap(cdata, easyar_DenseSpatialMap__dtor, easyar_DenseSpatialMap__retain)},
            {"SceneMesh", (cdata) => new SceneMesh(cdata, easyar_SceneMesh__dtor, easyar_SceneMesh__retain)},
            {"ARCoreCameraDevice", (cdata) => new ARCoreCameraDevice(cdata, easyar_ARCoreCameraDevice__dtor, easyar_ARCoreCameraDevice__retain)},
            {"ARKitCameraDevice", (cdata) => new ARKitCameraDevice(cdata, easyar_ARKitCameraDevice__dtor, easyar_ARKitCameraDevice__retain)},
            {"CameraDevice", (cdata) => new CameraDevice(cdata, easyar_CameraDevice__dtor, easyar_CameraDevice__retain)},
            {"SurfaceTrackerResult", (cdata) => new SurfaceTrackerResult(cdata, easyar_SurfaceTrackerResult__dtor, easyar_SurfaceTrackerResult__retain)},
            {"SurfaceTracker", (cdata) => new SurfaceTracker(cdata, easyar_SurfaceTracker__dtor, easyar_SurfaceTracker__retain)},
            {"MotionTrackerCameraDevice", (cdata) => new MotionTrackerCameraDevice(cdata, easyar_MotionTrackerCameraDevice__dtor, easyar_MotionTrackerCameraDevice__retain)},
            {"InputFrameRecorder", (cdata) => new InputFrameRecorder(cdata, easyar_InputFrameRecorder__dtor, easyar_InputFrameRecorder__retain)},
            {"InputFramePlayer", (cdata) => new InputFramePlayer(cdata, easyar_InputFramePlayer__dtor, easyar_InputFramePlayer__retain)},
            {"CallbackScheduler", (cdata) => new CallbackScheduler(cdata, easyar_CallbackScheduler__dtor, easyar_CallbackScheduler__retain)},
            {"DelayedCallbackScheduler", (cdata) => new DelayedCallbackScheduler(cdata, easyar_DelayedCallbackScheduler__dtor, easyar_DelayedCallbackScheduler__retain)},
            {"ImmediateCallbackScheduler", (cdata) => new ImmediateCallbackScheduler(cdata, easyar_ImmediateCallbackScheduler__dtor, easyar_ImmediateCallbackScheduler__retain)},
            {"ImageTargetParameters", (cdata) => new ImageTargetParameters(cdata, easyar_ImageTargetParameters__dtor, easyar_ImageTargetParameters__retain)},
            {"ImageTarget", (cdata) => new ImageTarget(cdata, easyar_ImageTarget__dtor, easyar_ImageTarget__retain)},
            {"ImageTrackerResult", (cdata) => new ImageTrackerResult(cdata, easyar_ImageTrackerResult__dtor, easyar_ImageTrackerResult__retain)},
            {"ImageTracker", (cdata) => new ImageTracker(cdata, easyar_ImageTracker__dtor, easyar_ImageTracker__retain)},
            {"Recorder", (cdata) => new Recorder(cdata, easyar_Recorder__dtor, easyar_Recorder__retain)},
            {"RecorderConfiguration", (cdata) => new RecorderConfiguration(cdata, easyar_RecorderConfiguration__dtor, easyar_RecorderConfiguration__retain)},
            {"SparseSpatialMapResult", (cdata) => new SparseSpatialMapResult(cdata, easyar_SparseSpatialMapResult__dtor, easyar_SparseSpatialMapResult__retain)},
            {"PlaneData", (cdata) => new PlaneData(cdata, easyar_PlaneData__dtor, easyar_PlaneData__retain)},
            {"SparseSpatialMapConfig", (cdata) => new SparseSpatialMapConfig(cdata, easyar_SparseSpatialMapConfig__dtor, easyar_SparseSpatialMapConfig__retain)},
            {"SparseSpatialMap", (cdata) => new SparseSpatialMap(cdata, easyar_SparseSpatialMap__dtor, easyar_SparseSpatialMap__retain)},
            {"SparseSpatialMapManager", (cdata) => new SparseSpatialMapManager(cdata, easyar_SparseSpatialMapManager__dtor, easyar_SparseSpatialMapManager__retain)},
            {"VideoPlayer", (cdata) => new VideoPlayer(cdata, easyar_VideoPlayer__dtor, easyar_VideoPlayer__retain)},
            {"SignalSink", (cdata) => new SignalSink(cdata, easyar_SignalSink__dtor, easyar_SignalSink__retain)},
            {"SignalSource", (cdata) => new SignalSource(cdata, easyar_SignalSource__dtor, easyar_SignalSource__retain)},
            {"InputFrameSink", (cdata) => new InputFrameSink(cdata, easyar_InputFrameSink__dtor, easyar_InputFrameSink__retain)},
            {"InputFrameSource", (cdata) => new InputFrameSource(cdata, easyar_InputFrameSource__dtor, easyar_InputFrameSource__retain)},
            {"OutputFrameSink", (cdata) => new OutputFrameSink(cdata, easyar_OutputFrameSink__dtor, easyar_OutputFrameSink__retain)},
            {"OutputFrameSource", (cdata) => new OutputFrameSource(cdata, easyar_OutputFrameSource__dtor, easyar_OutputFrameSource__retain)},
            {"FeedbackFrameSink", (cdata) => new FeedbackFrameSink(cdata, easyar_FeedbackFrameSink__dtor, easyar_FeedbackFrameSink__retain)},
            {"FeedbackFrameSource", (cdata) => new FeedbackFrameSource(cdata, easyar_FeedbackFrameSource__dtor, easyar_FeedbackFrameSource__retain)},
            {"InputFrameFork", (cdata) => new InputFrameFork(cdata, easyar_InputFrameFork__dtor, easyar_InputFrameFork__retain)},
            {"OutputFrameFork", (cdata) => new OutputFrameFork(cdata, easyar_OutputFrameFork__dtor, easyar_OutputFrameFork__retain)},
            {"OutputFrameJoin", (cdata) => new OutputFrameJoin(cdata, easyar_OutputFrameJoin__dtor, easyar_OutputFrameJoin__retain)},
            {"FeedbackFrameFork", (cdata) => new FeedbackFrameFork(cdata, easyar_FeedbackFrameFork__dtor, easyar_FeedbackFrameFork__retain)},
            {"InputFrameThrottler", (cdata) => new InputFrameThrottler(cdata, easyar_InputFrameThrottler__dtor, easyar_InputFrameThrottler__retain)},
            {"OutputFrameBuffer", (cdata) => new OutputFrameBuffer(cdata, easyar_OutputFrameBuffer__dtor, easyar_OutputFrameBuffer__retain)},
            {"InputFrameToOutputFrameAdapter", (cdata) => new InputFrameToOutputFrameAdapter(cdata, easyar_InputFrameToOutputFrameAdapter__dtor, easyar_InputFrameToOutputFrameAdapter__retain)},
            {"InputFrameToFeedbackFrameAdapter", (cdata) => new InputFrameToFeedbackFrameAdapter(cdata, easyar_InputFrameToFeedbackFrameAdapter__dtor, easyar_InputFrameToFeedbackFrameAdapter__retain)},
            {"InputFrame", (cdata) => new InputFrame(cdata, easyar_InputFrame__dtor, easyar_InputFrame__retain)},
            {"FrameFilterResult", (cdata) => new FrameFilterResult(cdata, easyar_FrameFilterResult__dtor, easyar_FrameFilterResult__retain)},
            {"OutputFrame", (cdata) => new OutputFrame(cdata, easyar_OutputFrame__dtor, easyar_OutputFrame__retain)},
            {"FeedbackFrame", (cdata) => new FeedbackFrame(cdata, easyar_FeedbackFrame__dtor, easyar_FeedbackFrame__retain)},
            {"Target", (cdata) => new Target(cdata, easyar_Target__dtor, easyar_Target__retain)},
            {"TargetInstance", (cdata) => new TargetInstance(cdata, easyar_TargetInstance__dtor, easyar_TargetInstance__retain)},
            {"TargetTrackerResult", (cdata) => new TargetTrackerResult(cdata, easyar_TargetTrackerResult__dtor, easyar_TargetTrackerResult__retain)},
            {"TextureId", (cdata) => new TextureId(cdata, easyar_TextureId__dtor, easyar_TextureId__retain)},
        };
    }
}
}
