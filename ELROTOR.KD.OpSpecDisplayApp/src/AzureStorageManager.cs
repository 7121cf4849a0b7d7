using System.IO;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// A blob to download: Directory/FileName in Container; Data holds its bytes once downloaded.
    /// </summary>
    public class AzureFileInfo
    {
        public string FileName { get; set; }
        public string Container { get; set; }
        public string Directory { get; set; }
        public byte[] Data { get; set; }
    }

    public static class AzureStorageManager
    {
        /// <summary>
        /// Downloads the blob from the storage account of Config's AzureConnectionString; a missing
        /// blob throws.
        /// </summary>
        public static AzureFileInfo DownloadFile(AzureFileInfo file)
        {
            CloudBlobClient client = CloudStorageAccount.Parse(Config.Singleton.AzureConnectionString).CreateCloudBlobClient();
            CloudBlobContainer container = client.GetContainerReference(file.Container);
            string blobName = string.IsNullOrEmpty(file.Directory) ? file.FileName : string.Format("{0}/{1}", file.Directory, file.FileName);

            using (MemoryStream stream = new MemoryStream())
            {
                container.GetBlockBlobReference(blobName).DownloadToStream(stream);
                file.Data = stream.ToArray();
            }

            return file;
        }
    }
}
