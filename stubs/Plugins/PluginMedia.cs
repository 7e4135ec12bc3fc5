// Stands in for Xam.Plugin.Media: the phone's camera. A photo is the file the phone hands in (a blank placeholder
// image unless told otherwise), stored as the app asked (Directory/Name) under the phone's picture folder; without the
// camera permission, taking one fails with MediaPermissionException.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public enum MediaPickerModalPresentationStyle
    {
        FullScreen,
        OverFullScreen
    }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public bool SaveToAlbum { get; set; }

        public bool? AllowCropping { get; set; }

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CustomPhotoSize { get; set; } = 100;

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }

        // Not in the real package; the app sets them.
        public bool DisableCklickSound { get; set; }

        public string AlbumName { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;
        readonly Func<Stream> streamGetterForExternalStorage;

        public MediaFile(string path, Func<Stream> streamGetter, Func<Stream> streamGetterForExternalStorage = null, string albumPath = null)
        {
            Path = path;
            AlbumPath = albumPath;
            this.streamGetter = streamGetter;
            this.streamGetterForExternalStorage = streamGetterForExternalStorage;
        }

        public string Path { get; }

        public string AlbumPath { get; }

        // A fresh stream each call (a FileStream for a taken photo); still usable after Dispose.
        public Stream GetStream()
        {
            return streamGetter();
        }

        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            return (streamGetterForExternalStorage ?? streamGetter)();
        }

        /// <summary>
        /// Does nothing here; in the real package Dispose drops the stream getter, after which
        /// GetStream throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class MediaPermissionException : Exception
    {
        public MediaPermissionException(params Permission[] permissions)
            : base(string.Join(", ", permissions) + " permission(s) are required.")
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken));
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        // Phone side: the picture the camera takes (null: a blank placeholder image), whether the user cancels the camera,
        // and the folder the photos are stored in.
        public static string PhonePhotoPath { get; set; }

        public static bool PhoneCancels { get; set; }

        public static string PhonePictureFolder { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CALRENIA", "Pictures");

        public static IMedia Current { get; } = new Camera();

        class Camera : IMedia
        {
            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
            {
                token.ThrowIfCancellationRequested();
                // Only checks the camera permission; the real plugin first asks the user for a
                // missing permission and throws only if it is refused.
                if (CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).Result != PermissionStatus.Granted)
                    return Task.FromException<MediaFile>(new MediaPermissionException(Permission.Camera));
                if (PhoneCancels)
                    return Task.FromResult<MediaFile>(null);
                var folder = System.IO.Path.Combine(PhonePictureFolder, options?.Directory ?? "");
                var name = string.IsNullOrWhiteSpace(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
                Directory.CreateDirectory(folder);
                var path = System.IO.Path.Combine(folder, name);
                for (int i = 1; File.Exists(path); i++)
                    path = System.IO.Path.Combine(folder, System.IO.Path.GetFileNameWithoutExtension(name) + "_" + i + System.IO.Path.GetExtension(name));
                // PhotoSize, CompressionQuality, MaxWidthHeight, SaveToAlbum and the other options
                // are ignored, so the file is stored as handed in and AlbumPath stays null; the
                // real plugin resizes, compresses and can save to the album.
                if (PhonePhotoPath == null)
                    File.WriteAllBytes(path, SignaturePad.Forms.Png.Encode(64, 48, (x, y) => false));
                else
                    File.Copy(PhonePhotoPath, path);
                return Task.FromResult(new MediaFile(path, () => File.OpenRead(path)));
            }
        }
    }
}
