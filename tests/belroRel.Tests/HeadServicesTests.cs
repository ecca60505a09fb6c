/*
 * Exercises the platform services the app gets from Xamarin.Forms DependencyService, all inside
 * one Phone scope. These are password storage keyed by user and service, app ID generation,
 * copying, reading and deleting app files, and reading and reducing JPEG sizes. The checks run in
 * order because later ones rely on state left by earlier ones, such as the stored password and the
 * copied files.
 */
using System;
using System.IO;
using beldeLin.Helpers.ImageResizer;
using beldeLin.Helpers.PasswordStorage;
using beldeLin.Utilities.AppId;
using beldeLin.Utilities.FileIO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;
using DependencyService = Xamarin.Forms.DependencyService;

namespace belroRel.Tests
{
    public class HeadServicesTests
    {
        [Fact]
        public void ThePlatformServicesKeepPasswordsFilesAndPictureSizes()
        {
            using (var phone = new Phone())
            {
                var passwords = DependencyService.Get<IPasswordStorage>();
                // Nothing is stored before the first set, so the lookup gives null. The last check
                // shows that the same username under another service name stays separate.
                Assert.Null(passwords.GetPasswordForUsername("someone", "belroRelTest"));
                Assert.True(passwords.SetPasswordForUsername("someone", "fingerprint-1", "belroRelTest"));
                Assert.Equal("fingerprint-1", passwords.GetPasswordForUsername("someone", "belroRelTest"));
                Assert.Null(passwords.GetPasswordForUsername("someone", "otherService"));

                var appId = DependencyService.Get<IAppIdGenerator>();
                // With true and a prefix and suffix, the ID is expected to be the phone ID wrapped
                // exactly, as "a" + PhoneId + "z". Without arguments, two calls must differ.
                Assert.Equal("a" + appId.PhoneId + "z", appId.GenerateAppId(true, "a", "z"));
                Assert.NotEqual(appId.GenerateAppId(), appId.GenerateAppId());

                var files = DependencyService.Get<IFileIO>();
                string source = Path.Combine(phone.DataDir, "source.jpg");
                File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
                string first = files.CopyFile(source, "PAGEPREFIX1.jpg");
                string second = files.CopyFile(source, "PAGEPREFIX2.jpg");
                string other = files.CopyFile(source, "OTHER.jpg");
                Assert.True(Path.IsPathRooted(first));
                Assert.Equal(new byte[] { 1, 2, 3 }, files.GetBytes("PAGEPREFIX2.jpg"));
                Assert.Equal("", files.CopyFile(Path.Combine(phone.DataDir, "missing.jpg"), "X.jpg"));
                // DeleteFiles matches by name prefix, so both PAGEPREFIX copies go and OTHER.jpg
                // stays. Deleting OTHER.jpg a second time reports false.
                Assert.True(files.DeleteFiles("PAGEPREFIX"));
                Assert.False(File.Exists(first) || File.Exists(second));
                Assert.True(File.Exists(other));
                Assert.True(files.DeleteFile("OTHER.jpg"));
                Assert.False(files.DeleteFile("OTHER.jpg"));

                var resizer = DependencyService.Get<IImageResizer>();
                byte[] picture;
                using (var image = new Image<Rgba32>(2000, 1000))
                using (var stream = new MemoryStream())
                {
                    image.SaveAsJpeg(stream);
                    picture = stream.ToArray();
                }
                Assert.Equal(new Xamarin.Forms.Size(2000, 1000), resizer.FindImageSize(picture));
                // Resizing to 900 takes 2000 x 1000 to 1800 x 900, keeping the 2:1 ratio. Resizing
                // to 100 gives 200 x 100, and resizing that to 900 leaves it at 200 x 100, so the
                // picture is not enlarged.
                Assert.Equal(new Xamarin.Forms.Size(1800, 900), resizer.FindImageSize(resizer.ResizeImage(picture, 900)));
                byte[] small = resizer.ResizeImage(resizer.ResizeImage(picture, 100), 900);
                Assert.Equal(new Xamarin.Forms.Size(200, 100), resizer.FindImageSize(small));
            }
        }
    }
}
