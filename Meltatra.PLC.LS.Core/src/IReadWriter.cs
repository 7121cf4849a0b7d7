/*
 * Abstracts a byte channel that writes whole buffers and reads a requested number of bytes.
 */
namespace Meltatra.PLC.LS.Core
{
    public interface IReadWriter
    {
        void Write(byte[] buffer);
        byte[] Read(int size);
    }
}
