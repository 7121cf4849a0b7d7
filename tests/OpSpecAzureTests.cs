/*
 * Checks that the main form fetches step images from blob storage through the local development
 * storage account, keeps each fetched blob's bytes in a dictionary keyed by path, and logs a blob
 * that cannot be found. One timer tick loads the terminal's model and its page. The test then
 * deletes a shown blob, ticks again and expects the same picture, and it uploads the blob again in
 * finally so later runs still find it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ELROTOR.KD.OpSpecDisplayApp;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Xunit;

namespace Tests
{
    [Collection("OpSpec")]
    public class OpSpecAzureTests
    {
        [Fact]
        public void ImagesComeFromBlobStorage_OnceEach_AndAMissingBlobIsLogged()
        {
            // The Azure log is named by today's date under year and month folders; deleting it
            // first makes the StartsWith check below see only this run's entry.
            string log = Path.Combine(Application.StartupPath, "Logs", "Azure", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            File.Delete(log);
            Config config = OpSpec.Reset(terminal: "T0201");
            config.AzureConnectionString = "UseDevelopmentStorage=true";
            CloudBlockBlob blob = CloudStorageAccount.Parse(config.AzureConnectionString).CreateCloudBlobClient()
                .GetContainerReference("opspec").GetBlockBlobReference("r20/e21/doc11.png");

            using (FormMain form = new FormMain())
            {
                OpSpec.Connect();
                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);

                Assert.Equal("M-200", Ui.Get<Meltatra.Windows.Controls.TransparentControl>(form, "lblModelCode").Text);
                Assert.Equal("E21 Heavy rotor", Ui.Get<Label>(form, "lblText1").Text);
                Assert.Equal(Color.FromArgb(120, 60, 20), ((Bitmap)Ui.Get<PictureBox>(form, "pbImage1").Image).GetPixel(0, 0));
                Assert.Equal("E21 Missing image", Ui.Get<Label>(form, "lblText2").Text);
                Assert.Null(Ui.Get<PictureBox>(form, "pbImage2").Image);
                Assert.StartsWith("The specified blob does not exist.", File.ReadAllText(log));

                // The same blob shown again comes from the cache, with the blob gone.
                blob.FetchAttributes();
                // Properties.Length is filled only after FetchAttributes, so the buffer is sized
                // to the whole blob before it is downloaded and kept for the upload in finally.
                byte[] data = new byte[blob.Properties.Length];
                blob.DownloadToByteArray(data, 0);
                blob.Delete();
                try
                {
                    Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                    Assert.Equal(Color.FromArgb(120, 60, 20), ((Bitmap)Ui.Get<PictureBox>(form, "pbImage1").Image).GetPixel(0, 0));
                    // The dictionary holds a single key, so the missing second image left no entry
                    // behind.
                    Assert.Equal(new[] { "OpSpec/R20/E21/doc11.png" }, Ui.Get<Dictionary<string, byte[]>>(form, "_ImageDictionary").Keys);
                }
                finally
                {
                    blob.UploadFromByteArray(data, 0, data.Length);
                }
            }
        }
    }
}
