// The scanning jobs (jobs.md A9-A16): camera, recognition, content, 3-D preview and photos, through WingPlayer's scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrileVel;
using FairyGUI;
using ImageTrackingVideo;
using UnityEngine;
using Xunit;
using Tracking = BrileVel.Configuration.TargetTrackerType;

namespace Wing.Tests
{
    /// <summary>
    /// Each test starts the app scene, or restarts it, through Scene.Start or StartScan. It drives
    /// the scene with Scene.Click and with WingScene commands, and polls with Scene.Until. Model,
    /// video and tracking state come from the shared Configuration.Current.
    /// </summary>
    public class ScanTests
    {
        /// <summary>
        /// Expression-bodied, so every access reads Configuration.Current again; after a scene
        /// restart it gives the current configuration rather than one captured earlier.
        /// </summary>
        static Configuration Config => Configuration.Current;

        /// <summary>
        /// A hard cast of null stays null and ?. stops there, so while the window is absent this
        /// returns null and an Until condition comparing it to a page name stays false. A found
        /// object that is not a GComponent would throw instead.
        /// </summary>
        static string Page(string window, string controller) => ((GComponent)Scene.Find(window))?.GetController(controller).selectedPage;

        /// <summary>
        /// Prepends persistentDataPath to the given parts; for example Data("AssetBundle",
        /// "C002.mp3") gives persistentDataPath/AssetBundle/C002.mp3.
        /// </summary>
        static string Data(params string[] path) => Path.Combine(new[] { Application.persistentDataPath }.Concat(path).ToArray());

        // Holds the card's recognition image, as the back end wrote it, in front of the camera.
        static void Show(string num) => WingScene.Execute("camera " + Path.Combine(WingScene.CardsDir, num + ".png"), TextWriter.Null);

        /// <summary>
        /// Clears the camera image; tests then wait for Tracking.OffTarget before checking what
        /// happens off the card.
        /// </summary>
        static void TakeAway() => WingScene.Execute("camera none", TextWriter.Null);

        /// <summary>
        /// The gesture text goes straight through as a WingScene command, such as "drag 200 0",
        /// "pinch 200 300" or "doubletap"; the command's output is discarded.
        /// </summary>
        static void Touch(string gesture) => WingScene.Execute(gesture, TextWriter.Null);

        /// <summary>
        /// Scene.NoUpdate is always appended after the caller's settings. The card is shown only
        /// after the scan button is clicked, so recognition happens on the scan screen.
        /// </summary>
        static void StartScan(string num, params string[] settings)
        {
            Scene.Start("app", settings.Append(Scene.NoUpdate).ToArray());
            Scene.Click("ListAtlasPanel/ButtonScanIt");
            Show(num);
        }

        // Runs until done, noting the values a progress bar shows on the way.
        static List<float> Progress(string bar, System.Func<bool> done)
        {
            // Holds one sample per Until poll, taken only on polls where the bar exists, so the
            // list can be empty if the bar never appears.
            var seen = new List<float>();
            Scene.Until(() =>
            {
                if (Scene.Find(bar) is GProgressBar p)
                {
                    seen.Add((float)p.value);
                }
                // The sample is taken before done() is checked, so the poll that ends the wait
                // still records the bar's last value.
                return done();
            });
            return seen;
        }

        // Signs in through the app's client as LoginPanel does, then activates the album with a code the test adds.
        static void SignInAndActivate(string phone, string album)
        {
            // Off the main thread, whose posts (the client's awaits) wait for its next frame.
            Task.Run(() => ArApiProvider.Instance.App.SendLoginSmsAsync(phone)).Wait();
            // The login code is read from the store's SmsCodes for this phone, so this must run
            // after the SMS request above; the login result is handed to ArApiProvider.Reset.
            ArApiProvider.Reset(Task.Run(() => ArApiProvider.Instance.Account.LoginAsync(phone, Scene.Store.SmsCodes[phone])).Result);
            // The activation code is "SCAN-" plus the phone. It is registered against the album in
            // the store before ActiveAsync sends the same code.
            Scene.Store.ActivationCodes["SCAN-" + phone] = album;
            Assert.True(Task.Run(() => ArApiProvider.Instance.Album.ActiveAsync(album, "SCAN-" + phone)).Result);
        }

        /// <summary>
        /// Waits for the first album row to read A001 and opens it, then waits until the first card
        /// row shows the store's C001 name before opening that card.
        /// </summary>
        static void OpenCardDetail()
        {
            Scene.Until(() => Scene.Text("ListAtlasPanel/ListVertical/0/title") == "A001");
            Scene.Click("ListAtlasPanel/ListVertical/0");
            Scene.Until(() => Scene.Text("ListAtlasDetailsPanel/LishMap/0/name") == Scene.Store.Card("C001").name);
            Scene.Click("ListAtlasDetailsPanel/LishMap/0");
        }

        [Fact]
        public void FreeModelCardLoadsWithProgressThenFromItsFile()
        {
            StartScan("C001");
            Scene.Until(() => Scene.Text("ScanItLoadingPanel/TextLoadingName") == Scene.Store.Card("C001").name);
            // Samples the loading bar until the scan panel exists and a tracked model is set; the
            // next assertion needs at least one value strictly between 0 and 100.
            var seen = Progress("ScanItLoadingPanel/ProgressBarLoading", () => Scene.Find("ScanitPanel") != null && Config.TrackerObject != null);
            Assert.Contains(seen, v => v > 0 && v < 100);
            Assert.Equal(1f, Config.TrackerObjectTarget.GetComponent<InstantiateModelPrefab>().LoadProgress);
            var model = Config.TrackerObject;
            Assert.Equal("C001", model.name);
            Assert.Equal("C001", model.transform.parent.name);
            // The hierarchy checked: the model named C001 sits under a parent named C001, which
            // sits under the scene object "3D".
            Assert.Same(GameObject.Find("3D").transform, model.transform.parent.parent);
            Scene.Until(() => Page("ScanitPanel", "PopUpBack") == "PopUp" && Scene.Visible("ScanitPanel/ButtonAnim"));

            // Reset: the model goes; the card still in view is recognised again and loads from the downloaded file.
            var bundle = Data("AssetBundle", "model_c001");
            // The bundle's write time is noted so that a reload which rewrites the file would show
            // up as a changed timestamp.
            var written = File.GetLastWriteTimeUtc(bundle);
            Scene.Click("ScanitPanel/ButtonRemake");
            // Unity's overloaded == reports a destroyed object as equal to null, while the C#
            // reference is still set; Assert.Null would not see the destruction.
            Assert.True(model == null);
            bool loadingShown = false;
            // The |= latches loadingShown on any poll where the loading panel exists, even
            // briefly. The wait ends when the panel appears or the model returns, so seeing the
            // panel fails the next assertion.
            Scene.Until(() => (loadingShown |= Scene.Find("ScanItLoadingPanel") != null) || Config.TrackerObject != null);
            Assert.False(loadingShown);
            // An unchanged write time shows the bundle was used from disk, not downloaded again.
            Assert.Equal(written, File.GetLastWriteTimeUtc(bundle));
        }

        [Fact]
        public void PictureCardOpensViewerAfterItsNarrationOrAtOnce()
        {
            Scene.Start("app", Scene.NoUpdate);
            // C002 is used only after this phone's session has activated album A001.
            SignInAndActivate("13900000802", "A001");
            Scene.Click("ListAtlasPanel/ButtonScanIt");
            Show("C002");
            Scene.Until(() => Scene.Text("ScanitImagePanel/Name") == Scene.Store.Card("C002").name);
            Assert.True(File.Exists(Data("AssetBundle", "C002.mp3")));
            // Child 1 of the tracked object holds the narration's AudioSource; the narration file
            // must already be on disk.
            Assert.True(Config.TrackerObject.transform.GetChild(1).GetComponent<AudioSource>().isPlaying);
            Assert.EndsWith("/media/image/C002.png", ((GLoader)Scene.Find("ScanitImagePanel/Image/icon")).url);
            Scene.Click("ScanitImagePanel/ButtonDetails");
            Assert.Equal(Scene.Store.Card("C002").name, Scene.Text("ScanitImagePanel/DetailName"));
            Assert.Equal(Scene.Store.Card("C002").intro, Scene.Text("ScanitImagePanel/ListTextDetail/0"));
            Scene.Click("ScanitImagePanel/ButtonHideTextDetail");
            // The card is taken away before the viewer closes, so closing returns to the scan
            // panel with no tracked object left.
            TakeAway();
            Scene.Click("ScanitImagePanel/ButtonCloseSelf");
            Scene.Until(() => Scene.Find("ScanitPanel") != null && Scene.Find("ScanitImagePanel") == null);
            Assert.Null(Config.TrackerObject);

            // No narration: the viewer opens with nothing to download.
            Show("C004");
            bool loadingShown = false;
            // The non-short-circuit | evaluates both sides on every poll, so loadingShown latches
            // even on the poll where the name appears.
            Scene.Until(() => (loadingShown |= Scene.Find("ScanItLoadingPanel") != null) | Scene.Text("ScanitImagePanel/Name") == Scene.Store.Card("C004").name);
            Assert.False(loadingShown);
            Assert.False(File.Exists(Data("AssetBundle", "C004.mp3")));
        }

        [Fact]
        public void VideoCardsPlayTheirFileUnderTheTarget()
        {
            StartScan("C009");
            // Waits until the video agent reports found and the popup page is shown on the scan
            // panel.
            Scene.Until(() => Config.VideoPlayerAgentFound && Page("ScanitPanel", "PopUpBack") == "PopUp");
            var video = Config.TrackerObject;
            Assert.Equal("C009", video.transform.parent.name);
            // VideoInPath holds only the file name, while the file itself lives under AssetBundle
            // in the data folder.
            Assert.Equal("C009.mp4", video.GetComponentInChildren<VideoPlayerAgent>().VideoInPath);
            Assert.True(File.Exists(Data("AssetBundle", "C009.mp4")));

            // Another card in view: the transparent video with its narration replaces the video.
            Show("C006");
            // Waits for the C006 object by name because the C009 video stays tracked until the new
            // card replaces it.
            Scene.Until(() => Config.TrackerObject != null && Config.TrackerObject.name == "C006" && Config.VideoPlayerAgentFound);
            // Unity's == null shows the earlier video object was destroyed.
            Assert.True(video == null);
            Assert.Equal("C006.mp4", Config.TrackerObject.GetComponentInChildren<VideoPlayerAgent>().VideoInPath);
            Assert.True(Config.TrackerObject.transform.GetChild(1).GetComponent<AudioSource>().isPlaying);
            Assert.True(File.Exists(Data("AssetBundle", "C006.mp3")) && File.Exists(Data("AssetBundle", "C006.mp4")));
        }

        [Fact]
        public void UnpaidCardAsksForActivation()
        {
            // C003 is a card this session has not unlocked; closing the provider tips leaves no
            // model.
            StartScan("C003");
            Scene.Click("ProviderPanelTips/ButtonCloseProvider");
            Scene.Until(() => Scene.Find("ProviderPanelTips") == null);
            Assert.Null(Config.TrackerObject);

            // Signed out, continue asks to sign in; signed in, it lists the albums that unlock the card.
            for (int signedIn = 0; signedIn < 2; signedIn++)
            {
                TakeAway();
                Scene.Until(() => Config.TrackerType == Tracking.OffTarget);
                Show("C003");
                Scene.Click("ProviderPanelTips/ButtonYes");
                // Only the first pass answers the login prompt and signs in; the second pass
                // reaches the album list straight from ButtonYes.
                if (signedIn == 0)
                {
                    Scene.Click("LoginTips/ButtonYes");
                    Scene.LogIn("13900000804");
                }
            }
            // Waits for the first provider row's num field to show that album's name string.
            Scene.Until(() => Scene.Text("ListAtlasPanel/providerList/0/num") == "故宫珍宝");
            Assert.True(Scene.Visible("ListAtlasPanel/GroupProvider"));
            Assert.Equal("A001", Scene.Text("ListAtlasPanel/providerList/0/title"));
            // Exactly one album unlocks C003.
            Assert.Equal(1, ((GList)Scene.Find("ListAtlasPanel/providerList")).numItems);
        }

        [Fact]
        public void ScanControls()
        {
            StartScan("C001");
            Scene.Until(() => Config.TrackerObject != null && Page("ScanitPanel", "PopUpBack") == "PopUp");
            var camera = ArService.CameraDevice();
            Scene.Click("ScanitPanel/BtnFlash");
            // The flash button switches the torch on and its icon turns to FlashOff; the tips
            // button switches it back off.
            Assert.True(camera.Device.FlashTorchMode);
            Assert.Equal("ui://Panel_ScanitPage/FlashOff", Scene.Find("ScanitPanel/BtnFlash").icon);
            Scene.Click("ScanitPanel/ButtonFlashTips");
            Assert.False(camera.Device.FlashTorchMode);
            Assert.True(Scene.Visible("ScanitPanel/ScanItTipsFlashOff") && !Scene.Visible("ScanitPanel/ScanItTipsFlashOn"));
            Scene.Click("ScanitPanel/ButtonFrontCamera");
            // Device index 1 is taken as the front camera after the switch.
            Assert.Equal(1, camera.Device.index());

            Scene.Click("ScanitPanel/ButtonDetails");
            Scene.Until(() => Scene.Visible("ScanitPanel/GroupTextDetail"));
            Assert.Equal(Scene.Store.Card("C001").name, Scene.Text("ScanitPanel/DetailName"));
            Assert.Equal(Scene.Store.Card("C001").intro, Scene.Text("ScanitPanel/ListTextDetail/0"));
            Scene.Click("ScanitPanel/ButtonHideTextDetail");
            Assert.False(Scene.Visible("ScanitPanel/GroupTextDetail"));

            var model = Config.TrackerObject.transform;
            // The Rotation icon means auto rotation starts on. The first click turns it off, so
            // angles hold over 0.5 s; the second turns it on, so they change.
            Assert.Equal("ui://Panel_ScanitPage/Rotation", Scene.Find("ScanitPanel/ButtonAutoRotation").icon);
            foreach (var turning in new[] { false, true })
            {
                Scene.Click("ScanitPanel/ButtonAutoRotation");
                var angles = model.localEulerAngles;
                PlayerLoop.Run(0.5f);
                Assert.Equal(turning, angles != model.localEulerAngles);
            }

            var voices = model.GetComponent<TrackerObjectManager>();
            // Pause stops the Chinese voice. Play restarts it, ButtonAudioCn switches to English,
            // and ButtonAudioEn switches back, leaving Config.Language "cn".
            Scene.Click("ScanitPanel/ButtonAudiosPause");
            Assert.False(voices.goModelVoiceSourceCN.isPlaying);
            Assert.True(Scene.Visible("ScanitPanel/ButtonAudiosPlay") && !Scene.Visible("ScanitPanel/ButtonAudiosPause"));
            Scene.Click("ScanitPanel/ButtonAudiosPlay");
            Assert.True(voices.goModelVoiceSourceCN.isPlaying && Scene.Visible("ScanitPanel/ButtonAudioCn"));
            Scene.Click("ScanitPanel/ButtonAudioCn");
            Assert.True(voices.goModelVoiceSourceEN.isPlaying && !voices.goModelVoiceSourceCN.isPlaying);
            Assert.True(Scene.Visible("ScanitPanel/ButtonAudioEn") && !Scene.Visible("ScanitPanel/ButtonAudioCn"));
            Scene.Click("ScanitPanel/ButtonAudioEn");
            Assert.True(voices.goModelVoiceSourceCN.isPlaying && Config.Language == "cn");

            // The animation button plays the roar AudioSource under aniEffect.
            var roar = model.Find("aniEffect/roar").GetComponent<AudioSource>();
            Scene.Click("ScanitPanel/ButtonAnim");
            Assert.True(roar.isPlaying);

            // Help steps through the HelpButton, HelpModel and Default pages, and BtnPopUp stays
            // hidden until help closes.
            Scene.Click("ScanitPanel/ButtonHelp");
            Assert.Equal("HelpButton", Page("ScanitPanel", "Help"));
            Assert.False(Scene.Visible("ScanitPanel/BtnPopUp"));
            Scene.Click("ScanitPanel/ButtonCloseHelp");
            Assert.Equal("HelpModel", Page("ScanitPanel", "Help"));
            Scene.Click("ScanitPanel/ButtonCloseHelp");
            Assert.Equal("Default", Page("ScanitPanel", "Help"));
            Assert.True(Scene.Visible("ScanitPanel/BtnPopUp"));

            // The popup button toggles PopUpBack between TakeBack and PopUp.
            Scene.Click("ScanitPanel/ButtonPopUp");
            Assert.Equal("TakeBack", Page("ScanitPanel", "PopUpBack"));
            Scene.Click("ScanitPanel/ButtonPopUp");
            Assert.Equal("PopUp", Page("ScanitPanel", "PopUpBack"));

            // The effect button of a model with special effects (paid card C005, its album activated).
            SignInAndActivate("13900000805", "A002");
            Show("C005");
            Scene.Until(() => Config.TrackerObject != null && Config.TrackerObject.name == "C005" && Scene.Visible("ScanitPanel/ButtonAnim"));
            var effects = Config.TrackerObject.transform.Find("Effects");
            Scene.Click("ScanitPanel/ButtonAnim");
            // The first click shows the Effects object with Gun1's sound playing; the second click
            // hides it.
            Assert.True(effects.gameObject.activeInHierarchy && effects.Find("Gun1").GetComponent<AudioSource>().isPlaying);
            Scene.Click("ScanitPanel/ButtonAnim");
            Assert.False(effects.gameObject.activeInHierarchy);
        }

        [Fact]
        public void CardTakenAwayAndShownAgain()
        {
            StartScan("C009");
            Scene.Until(() => Config.VideoPlayerAgentFound && Page("ScanitPanel", "PopUpBack") == "PopUp");
            TakeAway();
            // Taking the card away must both reach OffTarget and return the popup page to Default.
            Scene.Until(() => Config.TrackerType == Tracking.OffTarget && Page("ScanitPanel", "PopUpBack") == "Default");
            Assert.False(Config.VideoPlayerAgentFound);
            Show("C009");
            Scene.Until(() => Config.TrackerType == Tracking.AtTarget && Page("ScanitPanel", "PopUpBack") == "PopUp");
            Assert.True(Config.VideoPlayerAgentFound);
        }

        [Fact]
        public void TouchTurnsScalesMovesAndResetsTheModelAndZoomsThePicture()
        {
            StartScan("C001");
            Scene.Until(() => Config.TrackerObject != null && Page("ScanitPanel", "PopUpBack") == "PopUp");
            var model = Config.TrackerObject.transform;
            // The panel knows the model from its next frame on; then the auto-rotation is turned off.
            PlayerLoop.Frame();
            Scene.Click("ScanitPanel/ButtonAutoRotation");
            float turn = model.localEulerAngles.z;
            Touch("drag 200 0");
            // A drag of 200 pixels is expected to add 30 degrees on z, wrapped by % 360, within
            // one decimal place.
            Assert.Equal((turn + 30) % 360, model.localEulerAngles.z, 1);
            Touch("pinch 200 300");
            // On the card, pinch 200 300 is expected to scale the model to 2.
            Assert.Equal(2f, model.localScale.x, 2);

            // Off the card fingers farther apart than a third of the screen scale, closer ones move the model.
            TakeAway();
            Scene.Until(() => Config.TrackerType == Tracking.OffTarget);
            Touch("pinch 300 400");
            // Off the card the wide pinch scales further, to 3; the narrow pinch 100 140 moves the
            // model along x instead.
            Assert.Equal(3f, model.localScale.x, 2);
            Touch("pinch 100 140");
            Assert.True(model.localPosition.x > 0.05f);
            Touch("doubletap");
            // Double tap restores unit scale and the origin position, waited for since the reset
            // may not be immediate.
            Scene.Until(() => model.localScale == Vector3.one && model.localPosition == Vector3.zero);

            Show("C004");
            // The pattern match waits for the picture viewer's loader to have a texture before any
            // gesture.
            Scene.Until(() => Scene.Find("ScanitImagePanel/Image/icon") is GLoader { texture: not null });
            PlayerLoop.Run(0.5f); // the viewer's zoom-in is over
            Touch("pinch 200 300");
            // The same pinch on the picture viewer scales the image to 2.
            Assert.Equal(2f, Scene.Find("ScanitImagePanel/Image/icon").scale.x, 2);
        }

        [Fact]
        public void ModelBehavioursFlyThePathAndHideOffTheCard()
        {
            StartScan("C008");
            Scene.Until(() => Config.TrackerObject != null && Config.TrackerType == Tracking.AtTarget);
            var model = Config.TrackerObject.transform;
            var craft = model.Find("FeiJi_CKH");
            var music = model.Find("PlaneMusic").GetComponent<AudioSource>();
            var ring = model.Find("Rings").GetChild(0).gameObject;
            // Past a whole lap of the looped path the craft still flies.
            PlayerLoop.Run(6);
            var at = craft.position;
            PlayerLoop.Frame();
            Assert.NotEqual(at, craft.position);
            Assert.True(music.isPlaying && ring.activeInHierarchy);

            TakeAway();
            Scene.Until(() => Config.TrackerType == Tracking.OffTarget);
            // One frame after OffTarget, the craft, the music and the first ring are all expected
            // to be off; showing the card again turns them back on.
            PlayerLoop.Frame();
            Assert.False(craft.gameObject.activeInHierarchy || music.isPlaying || ring.activeInHierarchy);
            Show("C008");
            Scene.Until(() => Config.TrackerType == Tracking.AtTarget);
            PlayerLoop.Frame();
            Assert.True(craft.gameObject.activeInHierarchy && music.isPlaying && ring.activeInHierarchy);
        }

        [Fact]
        public void PhotosTakenListedViewedAndDeleted()
        {
            StartScan("C001");
            Scene.Until(() => Config.TrackerObject != null);
            // Photos are written to the MagicCard folder; it must hold exactly one file after the
            // first shot.
            var album = Data("MagicCard");
            Scene.Click("ScanitPanel/BtnTakePicture");
            Scene.Until(() => Scene.Visible("ScreenShotImgPanel/PhtotTips"));
            Assert.True(Scene.Visible("ScreenShotImgPanel/ScreenShotImgTexture"));
            Assert.NotNull(((GImage)Scene.Find("ScreenShotImgPanel/ScreenShotImgTexture")).texture);
            var first = Assert.Single(Directory.GetFiles(album));
            Scene.Click("ScreenShotImgPanel/ButtonBack");
            Scene.Click("ScanitPanel/BtnTakePicture");
            // The second shot is waited for by the file count reaching 2 and the back button
            // showing.
            Scene.Until(() => Directory.GetFiles(album).Length == 2 && Scene.Visible("ScreenShotImgPanel/ButtonBack"));
            Scene.Click("ScreenShotImgPanel/ButtonBack");
            TakeAway();

            Scene.Click("ScanitPanel/ButtonPhotoAlbum");
            Scene.Until(() => ((GList)Scene.Find("ListAtlasMyPanel/ListAtlas"))?.numItems == 2);
            Assert.False(Scene.Visible("ListAtlasMyPanel/NoContent"));
            // Row 0 shows the first photo, matched by its file name at the end of the loader URL.
            Assert.EndsWith(Path.GetFileName(first), ((GLoader)Scene.Find("ListAtlasMyPanel/ListAtlas/0/icon")).url);
            Scene.Click("ListAtlasMyPanel/ListAtlas/1");
            // Opening row 1 enters full-screen mode at position 2 of 2.
            Assert.Equal("FullScreen", Page("ListAtlasMyPanel", "CtrListAtlas"));
            Assert.Equal("2/2", Scene.Text("ListAtlasMyPanel/WhichOne"));
            Scene.Click("ListAtlasMyPanel/ButtonDelete");
            Scene.Until(() => Scene.Text("TipsPanel/title") == "删除照片");
            Scene.Click("TipsPanel/yesButton");
            // After confirming, the count reads 1/1 and the folder keeps only the first photo.
            Scene.Until(() => Scene.Find("TipsPanel") == null && Scene.Text("ListAtlasMyPanel/WhichOne") == "1/1");
            Assert.Equal(new[] { first }, Directory.GetFiles(album));
            Scene.Click("ListAtlasMyPanel/ButtonDelete");
            Scene.Click("TipsPanel/yesButton");
            // Deleting the last photo shows NoContent and returns the list to its Default page
            // with no items.
            Scene.Until(() => Scene.Visible("ListAtlasMyPanel/NoContent") && Page("ListAtlasMyPanel", "CtrListAtlas") == "Default");
            Assert.Empty(Directory.GetFiles(album));
            Assert.Equal(0, ((GList)Scene.Find("ListAtlasMyPanel/ListAtlas")).numItems);
        }

        [Fact]
        public void CardImageSavedFromCardDetail()
        {
            Scene.Start("app", Scene.NoUpdate);
            OpenCardDetail();
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/ButtonImageDown"));
            Scene.Click("ListAtlasDetailsPanel/ButtonImageDown");
            Scene.Click("ImageDownTips/ButtonYes");
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/PhtotTips"));
            // The card image is saved as a single file whose name starts with the card's name and
            // an underscore.
            var saved = Assert.Single(Directory.GetFiles(Data("数字昆仑")));
            Assert.StartsWith(Scene.Store.Card("C001").name + "_", Path.GetFileName(saved));
            Assert.Null(Scene.Find("ImageDownTips"));
            // The saved-photo tip is shown and then hides again on its own.
            Scene.Until(() => !Scene.Visible("ListAtlasDetailsPanel/PhtotTips"));
        }

        [Fact]
        public void ModelPreviewFromCardDetail()
        {
            Scene.Start("app", Scene.NoUpdate);
            OpenCardDetail();
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/ButtonVR"));
            Scene.Click("ListAtlasDetailsPanel/ButtonVR");
            Scene.Until(() => Scene.Text("ShowModelPanel/TextLoadingName") == Scene.Store.Card("C001").name);
            // Samples the preview's loading bar until its download image group hides and a model
            // is set.
            var seen = Progress("ShowModelPanel/ProgressBarLoading", () => !Scene.Visible("ShowModelPanel/GroupDownImage") && Config.TrackerObject != null);
            Assert.Contains(seen, v => v > 0 && v < 100);
            var model = Config.TrackerObject;
            // The preview model hangs under ShowCamera, not under a tracked target.
            Assert.Equal("ShowCamera", model.transform.parent.name);
            // The background URL is built from the card's vrBackground inside the ShowModel
            // package.
            Assert.Equal("ui://Panel_ShowModel/" + Scene.Store.Card("C001").vrBackground, ((GLoader)Scene.Find("ShowModelPanel/VRBackground")).url);

            Scene.Click("ShowModelPanel/ButtonDetails");
            Scene.Until(() => Scene.Visible("ShowModelPanel/GroupTextDetail"));
            Assert.Equal(Scene.Store.Card("C001").name, Scene.Text("ShowModelPanel/DetailName"));
            Assert.Equal(Scene.Store.Card("C001").intro, Scene.Text("ShowModelPanel/ListTextDetail/0"));
            Scene.Click("ShowModelPanel/ButtonHideTextDetail");
            Scene.Click("ShowModelPanel/ButtonAutoRotation");
            // One click turns auto rotation off on the model's manager and switches the icon to
            // FreeRotation.
            Assert.False(model.GetComponent<TrackerObjectManager>().AutoRotate);
            Assert.Equal("ui://Panel_ScanitPage/FreeRotation", Scene.Find("ShowModelPanel/ButtonAutoRotation").icon);

            Scene.Click("ShowModelPanel/ButtonBack");
            Scene.Until(() => Scene.Find("ShowModelPanel") == null && Scene.Find("ListAtlasDetailsPanel") != null);
            // Going back destroys the preview model; Unity's == null shows it.
            Assert.True(model == null);
        }

        [Fact]
        public void FailedSearchShowsReloadOrNoNetworkNotice()
        {
            // The recognised card is gone from the catalogue, so the search for it fails.
            Scene.Start("app", Scene.NoUpdate);
            var card = Scene.Store.Card("C004");
            try
            {
                // The card's number no longer matches what the camera shows, so searching for C004
                // fails.
                card.num = "C004-withdrawn";
                StartScan("C004");
                // Reload closes the reload panel, and no model is created.
                Scene.Click("ReloadPanel/ButtonReload");
                Scene.Until(() => Scene.Find("ReloadPanel") == null);
                Assert.Null(Config.TrackerObject);

                // With UNITY_OFFLINE=1 the failed search shows the no-network panel instead of the
                // reload panel.
                StartScan("C004", "UNITY_OFFLINE=1");
                Scene.Until(() => Scene.Find("NoNetworkPanel") != null);
                Assert.Null(Scene.Find("ReloadPanel"));
            }
            finally
            {
                // Restores the store's card number even when an assertion above fails.
                card.num = "C004";
            }
        }
    }
}
