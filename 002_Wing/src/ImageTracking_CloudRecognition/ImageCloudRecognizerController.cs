/*
 * Cloud recognition for the scan screen, on the "3D" object. While resolving and while the AR camera
 * is on, about once a second the camera's current frame goes to the cloud recogniser. A newly
 * recognised card becomes the one image target under "3D", named by the card number and carrying
 * InstantiateModelPrefab, which loads the card's content. Losing the card marks the target
 * OffTarget and finding it again AtTarget; a card found again with nothing shown loads again.
 */
using System.Collections;
using System.Threading.Tasks;
using BrileVel;
using easyar;
using UnityEngine;

namespace ImageTracking_CloudRecognition
{
    public class ImageCloudRecognizerController : MonoBehaviour
    {
        private const float ResolveInterval = 1f;

        private CloudRecognizer cloudRecognizer;
        private Task<string> pending;
        private bool autoResolve;
        private float nextResolveTime;
        private GameObject target;
        private bool targetTracked;

        /// <summary>
        /// Starts recognising after delaySeconds. Tracking starts over, so the card in view counts as
        /// found again.
        /// </summary>
        public void StartAutoResolve(int delaySeconds = 0)
        {
            autoResolve = true;
            nextResolveTime = Time.time + delaySeconds;
            targetTracked = false;
            pending = null;
        }

        /// <summary>
        /// Stops recognising; an answer still on its way is dropped. The target stays.
        /// </summary>
        public void StopResolve()
        {
            autoResolve = false;
            targetTracked = false;
            pending = null;
        }

        private void Update()
        {
            if (pending != null)
            {
                if (!pending.IsCompleted)
                {
                    return;
                }
                Task<string> answer = pending;
                pending = null;
                if (answer.IsFaulted)
                {
                    DYQDebug.Log("云识别失败：" + answer.Exception.GetBaseException().Message);
                }
                else
                {
                    OnResolved(answer.Result);
                }
            }
            if (!autoResolve || Time.time < nextResolveTime)
            {
                return;
            }
            nextResolveTime = Time.time + ResolveInterval;
            VideoCameraDevice camera = ArService.CameraDevice();
            if (!camera.enabled)
            {
                targetTracked = false;
                return;
            }
            byte[] frame = camera.CurrentFrame();
            if (frame == null)
            {
                OnResolved(null);
                return;
            }
            if (cloudRecognizer == null)
            {
                cloudRecognizer = new CloudRecognizer(Constants.API_BASE_URL);
            }
            pending = cloudRecognizer.Resolve(frame);
        }

        private void OnResolved(string card)
        {
            // The app may drop the target (clears TrackerObjectTarget) or destroy it.
            if (target == null || Configuration.Current.TrackerObjectTarget != target)
            {
                if (target != null)
                {
                    Destroy(target);
                }
                target = null;
                targetTracked = false;
            }

            if (string.IsNullOrEmpty(card))
            {
                targetTracked = false;
                if (target != null)
                {
                    Configuration.Current.TrackerType = Configuration.TargetTrackerType.OffTarget;
                }
                return;
            }
            if (target != null && target.name == card)
            {
                if (!targetTracked || Configuration.Current.TrackerType != Configuration.TargetTrackerType.AtTarget)
                {
                    targetTracked = true;
                    Configuration.Current.TrackerType = Configuration.TargetTrackerType.AtTarget;
                    target.transform.localPosition = Vector3.zero;
                    target.transform.localRotation = Quaternion.identity;
                    if (Configuration.Current.TrackerObject == null && !IsLoading())
                    {
                        StartCoroutine(LoadContent(target));
                    }
                }
                return;
            }
            // One target at a time: a load in progress is not cut off by another card.
            if (target != null)
            {
                if (IsLoading())
                {
                    return;
                }
                foreach (DestroyModelPrefab destroyModelPrefab in target.GetComponentsInChildren<DestroyModelPrefab>())
                {
                    destroyModelPrefab.DestroyGameObject();
                }
            }
            CreateTarget(card);
        }

        /// <summary>
        /// The target also carries DestroyModelPrefab, so the scan screen's clean-ups (reset, leaving
        /// the screen) remove it with its model, and the card in view is then recognised afresh.
        /// </summary>
        private void CreateTarget(string card)
        {
            target = new GameObject(card);
            target.transform.parent = transform;
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.transform.localScale = Vector3.one;
            target.AddComponent<InstantiateModelPrefab>();
            target.AddComponent<DestroyModelPrefab>();
            targetTracked = true;
            Configuration.Current.TrackerObjectTarget = target;
            Configuration.Current.TrackerType = Configuration.TargetTrackerType.AtTarget;
            StartCoroutine(LoadContent(target));
        }

        /// <summary>
        /// Waits one frame so that InstantiateModelPrefab.Start has made its pop-ups before the card's
        /// answer can arrive.
        /// </summary>
        private IEnumerator LoadContent(GameObject loadTarget)
        {
            yield return null;
            if (loadTarget != null && loadTarget == target)
            {
                loadTarget.GetComponent<InstantiateModelPrefab>().SetAsyncAssets();
            }
        }

        private bool IsLoading()
        {
            return !string.IsNullOrEmpty(PlatformUtils.ModelName) || target.GetComponent<InstantiateModelPrefab>().isInfoLoadingPanel;
        }
    }
}
