/*
 * Drives the photo gallery scene, the screenshot manager and the NativeUtils service through the
 * running game, checking the results as files under the persistent data path. Data builds paths
 * below Application.persistentDataPath. PutPhoto writes a small PNG into the first profile's
 * screenshots folder for a location before the title loads, so the gallery finds it there. Frames
 * and Pictures read the gallery's ScreenshotButton objects and report which of them hold an image
 * child. Device answers such as camera access, popup choices and webcams are set on Engine, either
 * before the game starts or just before the call under test.
 */
using System.IO;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;
using Xunit;

namespace Tests
{
    /// <summary>The photo gallery, the screenshot manager and the native utilities.</summary>
    public class GalleryTests
    {
        /// <summary>
        /// Only the size of the image matters to the tests, not its pixels.
        /// </summary>
        private static byte[] Png(int width, int height) { return new Texture2D(width, height).EncodeToPNG(); }

        private static string Data(params string[] parts) { return Path.Combine(new[] { Application.persistentDataPath }.Concat(parts).ToArray()); }

        private static ScreenshotButton[] Frames() { return Object.FindObjectsOfType<ScreenshotButton>(); }

        private static bool[] Pictures()
        {
            // True for each frame that has a Sprite/Image child, which marks a slot that shows a
            // photo.
            return Frames().Select(f => f.transform.Find("Sprite/Image") != null).ToArray();
        }

        private static void PutPhoto(string location, int slot)
        {
            string folder = Path.Combine(Engine.PersistentDataPath, "user", "userprofile0", "screenshots", location);
            Directory.CreateDirectory(folder);
            // The slot number is the file name, so slot 2 becomes 2.png.
            File.WriteAllBytes(Path.Combine(folder, slot + ".png"), Png(64, 48));
        }

        [Fact]
        public void TheGalleryShowsEachLocationsPhotosAndFocusesATappedOne()
        {
            // The photos are written in the setup callback, so they are on disk before the gallery
            // is loaded.
            Game.ToTitle(() =>
            {
                PutPhoto("LocationPark", 0);
                PutPhoto("LocationPark", 2);
                PutPhoto("LocationWoods", 1);
            });
            Services.Scene.MoveToScene(SBScene.PhotoGallery);
            // Each location page is expected to show four frames.
            Assert.True(Game.RunUntil(() => Frames().Length == 4, 10f));
            Engine.RunSeconds(1f);

            Text title = Game.Find<Text>("Title");
            Assert.Equal("The Park", title.text);
            // The park photos in slots 0 and 2 fill the first and third frames only.
            Assert.Equal(new[] { true, false, true, false }, Pictures());
            // The button names are compared sorted, so their order in the hierarchy does not
            // matter.
            Assert.Equal(new[] { "BackButton", "ParentsAreaButton", "MusicButton" }.OrderBy(n => n), Services.View.GetOverlay<UIOverlay>().GetComponentsInChildren<Button>().Select(b => b.name).OrderBy(n => n));

            Engine.Press("PhotoGallery/NextButton");
            Engine.RunSeconds(0.3f);
            // Part way through the page change the frames have shrunk below half size, and after
            // it they are back at full size on the woods page.
            Assert.InRange(Frames()[0].transform.localScale.x, 0f, 0.5f);
            Engine.RunSeconds(1.2f);
            Assert.Equal("The Woods", title.text);
            Assert.Equal(new[] { false, true, false, false }, Pictures());
            Assert.Equal(1f, Frames()[3].transform.localScale.x, 2);

            // Going back twice from the woods passes the park and wraps to the snow page, and
            // going forward from there wraps back to the park.
            Engine.Press("PhotoGallery/BackButton");
            Engine.RunSeconds(1.5f);
            Engine.Press("PhotoGallery/BackButton");
            Engine.RunSeconds(1.5f);
            Assert.Equal("The Snow", title.text);
            Engine.Press("PhotoGallery/NextButton");
            Engine.RunSeconds(1.5f);
            Assert.Equal("The Park", title.text);

            Image dim = Game.Find<Image>("Overlay");
            // Tapping a photo dims the overlay to half, moves the photo to the centre and disables
            // the other frames and the Next button; a second tap undoes all of it.
            Engine.Press("PhotoHolder(Clone)#1");
            Engine.RunSeconds(0.6f);
            Assert.Equal(0.5f, dim.color.a, 2);
            Assert.Equal(Vector3.zero, Frames()[0].transform.localPosition);
            Assert.All(Frames().Skip(1), f => Assert.False(f.Enabled));
            Assert.False(Game.Find<ScaffoldingUGUIButton>("NextButton").Enabled);

            Engine.Press("PhotoHolder(Clone)#1");
            Engine.RunSeconds(0.6f);
            Assert.Equal(0f, dim.color.a, 2);
            Assert.All(Frames(), f => Assert.True(f.Enabled));
            Assert.True(Game.Find<ScaffoldingUGUIButton>("NextButton").Enabled);
        }

        [Fact]
        public void TheScreenshotManagerSavesCopiesAndLoadsImagesThroughTheGallery()
        {
            Game.ToTitle();
            ScreenshotManager io = GameService.ScreenshotIO;
            var saved = new System.Collections.Generic.List<string>();
            io.ScreenshotFinishedSaving += saved.Add;
            io.ImageFinishedSaving += saved.Add;

            // The first save is expected to land in the Gallery folder and the second in the named
            // album, and both count toward ScreenShotNumber.
            io.SaveScreenshotToPhotoGallery("shot", "Album", true);
            io.SaveScreenshotToPhotoGallery("shot2", "Album", true);
            Engine.RunSeconds(1.2f);
            Assert.Equal(2, io.ScreenShotNumber);
            Assert.True(File.Exists(Data("Gallery", "shot.png")) && File.Exists(Data("Album", "shot2.png")));

            io.SaveScreenAreaToPhotoGallery(new Rect(0, 0, 300, 200), "area", "Album", true);
            io.SaveImageToPhotoGallery(Png(10, 10), "image", true);
            io.SaveImageToDisk(Png(12, 10), "disk", true);
            Engine.RunFrames(3);
            io.CopyImageToGallery(Data("disk.png"), true);
            Engine.RunSeconds(1f);
            // Paths are made relative and use forward slashes so the sorted comparison matches on
            // any platform; disk.png appears twice, once for the disk save and once for the copy.
            Assert.Equal(new[] { "Album/shot.png", "Album/shot2.png", "area.png", "disk.png", "disk.png", "image.png" },
                saved.Select(p => Path.GetRelativePath(Application.persistentDataPath, p).Replace('\\', '/')).OrderBy(p => p));
            Assert.True(File.Exists(Data("Gallery", "area.png")) && File.Exists(Data("Gallery", "image.png")) && File.Exists(Data("Gallery", "disk.png")));

            Texture2D loaded = null;
            // The callback has run by the next line, and the texture keeps the size of the saved
            // 300 by 200 area.
            io.LoadScreenShot("area.png", t => loaded = t);
            Assert.Equal(new[] { 300, 200 }, new[] { loaded.width, loaded.height });

            io.SaveImageToDisk("full");
            Assert.True(File.Exists(Data("full.png")));

            // Saving must still write the file when the platform is set to iPhone.
            Engine.Platform = RuntimePlatform.IPhonePlayer;
            io.SaveImageToDisk(Png(12, 10), "phone", true);
            Engine.RunFrames(1);
            Assert.True(File.Exists(Data("phone.png")));
        }

        [Fact]
        public void ScreenCapturesRunWithOrWithoutTheInterfaceAndLeaveTheCameraAsItWas()
        {
            Game.ToTitle();

            // A capture with the interface and one without must each leave the main camera without
            // a target texture and no render texture active.
            GameService.Screenshot.TakeScreenshot(true, false);
            GameService.Screenshot.TakeScreenshot(false, false);
            Engine.RunFrames(2);

            Assert.Null(Camera.main.targetTexture);
            Assert.Null(RenderTexture.active);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AccessChecksAnswerFromTheDeviceAndTheEditorAlwaysHasAccess()
        {
            // Camera access is denied and camera roll access is granted before the game starts.
            Game.Start(() => { Engine.CameraAccess = false; Engine.CameraRollAccess = true; });
            Engine.RunFrames(3);
            NativeUtils native = Services.NativeUtils;
            string answers = "";
            System.Action yes = () => answers += "y", no = () => answers += "n";

            native.HasCameraAccess(yes, no);
            native.HasCameraAccessAndRequest(yes, no);
            native.HasCameraRollAccess(yes, no);
            native.HasCameraRollAccessAndRequest(yes, no);
            Engine.IsEditor = true;
            native.HasCameraAccess(yes, no);
            // Two n answers for the camera checks, two y answers for the roll checks, then y once
            // the editor is set.
            Assert.Equal("nnyyy", answers);
            // A null success callback is rejected with an exception.
            Assert.Throws<System.ArgumentNullException>(() => native.HasCameraAccess(null, no));
        }

        [Fact]
        public void PopupsAnswerTheirCallbacksAndSavesReportWhetherTheFileReachedTheDevice()
        {
            Game.Start();
            Engine.RunFrames(3);
            NativeUtils native = Services.NativeUtils;
            string answers = "";
            System.Action yes = () => answers += "y", no = () => answers += "n";

            native.ShowNativePopup(Strings.cameraRollAccessDenied, Strings.cameraRollPopupOK, Strings.cameraRollPopupOK, Strings.cameraRollPopupOK, yes, no);
            // The four-button popup is answered with false, giving n; the three-button one is
            // answered with true, giving y.
            Engine.AnswerPopup(false);
            native.ShowNativePopup(Strings.cameraRollAccessDenied, Strings.cameraRollPopupOK, Strings.cameraRollPopupOK, yes, no);
            Engine.AnswerPopup(true);
            Assert.Equal("ny", answers);

            native.SaveToCameraRoll(Png(8, 8), "pic.png", "image/png", "Album", yes, no);
            Assert.True(File.Exists(Data("Album", "pic.png")) && File.Exists(Data("Gallery", "pic.png")));
            File.Copy(Data("Album", "pic.png"), Data("Album", "kept.png"));
            native.SaveExistingToCameraRoll("kept.png", "image/png", "Album", yes, no);
            Assert.True(File.Exists(Data("Gallery", "kept.png")));
            native.SavePDF(Data("Album"), "pic.png", yes, no);
            native.SavePDF(Data("Album"), "missing.pdf", yes, no);
            // The two saves and the first PDF succeed and the missing PDF fails, which adds yyyn
            // to the earlier ny.
            Assert.Equal("nyyyyn", answers);
            // A successful PDF save copies the file into Downloads.
            Assert.True(File.Exists(Data("Downloads", "pic.png")));

            native.ShowLoadingSpinner();
            native.HideLoadingSpinner();
            Assert.True(Game.Logged("[native] spinner shown") && Game.Logged("[native] spinner hidden"));
        }

        [Fact]
        public void TheFrontCameraAndTheContentFolderAreFoundOnTheDevice()
        {
            // Two webcams, of which only the second faces the front.
            Game.Start(() => Engine.WebCamDevices = new[] { new WebCamDevice("back", false), new WebCamDevice("selfie", true) });
            Engine.RunFrames(3);
            NativeUtils native = Services.NativeUtils;

            Assert.True(native.HasFrontFacingCamera());
            Assert.Equal(2, native.TotalCameras());
            Assert.Equal("selfie", native.GetFrontCameraName());

            // With no content folder present, the path is the application's own.
            Assert.Equal(Application.persistentDataPath, native.PersistentDataPath);
            Directory.CreateDirectory(Data("external-files", "assets", "xml", "en"));
            File.WriteAllText(Data("external-files", "assets", "xml", "en", "default_pack.xml"), "<pack/>");
            // A folder counts as content once it holds the English default pack; external-files is
            // used while it is the only one, and files wins once it also has the pack.
            Assert.Equal(Data("external-files"), native.PersistentDataPath);
            Directory.CreateDirectory(Data("files", "assets", "xml", "en"));
            File.WriteAllText(Data("files", "assets", "xml", "en", "default_pack.xml"), "<pack/>");
            Assert.Equal(Data("files"), native.PersistentDataPath);
        }
    }
}
