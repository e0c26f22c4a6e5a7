namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// File name and raw content of one attachment to upload.
    /// </summary>
    public class DalnoVikDocument
    {
        public string FileName { get; set; }

        public byte[] Bytes { get; set; }
    }
}
