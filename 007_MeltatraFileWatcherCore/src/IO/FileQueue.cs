using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Meltatra.IO
{
    /// <summary>
    /// A first-in first-out queue of fixed-size records kept in a file, so its items survive a
    /// restart. The file holds the head index and the count, then the records in the layout that
    /// the item type's marshalling gives.
    /// </summary>
    public class FileQueue
    {
        private const int HEADER_SIZE = 8;

        private readonly string _Path;
        private readonly Type _ItemType;
        private readonly int _Capacity;
        private readonly int _ItemSize;

        public FileQueue(string path, Type itemType, int capacity)
        {
            _Path = path;
            _ItemType = itemType;
            _Capacity = capacity;
            _ItemSize = Marshal.SizeOf(itemType);
        }

        public int Count
        {
            get
            {
                using (FileStream stream = OpenFile())
                {
                    return ReadHeader(stream)[1];
                }
            }
        }

        public void Enqueue(object item)
        {
            using (FileStream stream = OpenFile())
            {
                int[] header = ReadHeader(stream);

                if (header[1] >= _Capacity)
                {
                    throw new InvalidOperationException("Queue is full");
                }

                byte[] buffer = new byte[_ItemSize];
                IntPtr ptr = Marshal.AllocHGlobal(_ItemSize);
                try
                {
                    Marshal.StructureToPtr(item, ptr, false);
                    Marshal.Copy(ptr, buffer, 0, _ItemSize);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }

                stream.Position = HEADER_SIZE + (long)(header[0] + header[1]) * _ItemSize;
                stream.Write(buffer, 0, buffer.Length);
                WriteHeader(stream, header[0], header[1] + 1);
            }
        }

        public object Peek()
        {
            using (FileStream stream = OpenFile())
            {
                return ReadHead(stream, ReadHeader(stream));
            }
        }

        public object Dequeue()
        {
            using (FileStream stream = OpenFile())
            {
                int[] header = ReadHeader(stream);
                object item = ReadHead(stream, header);

                if (header[1] == 1)
                {
                    // Emptied: the file starts over.
                    stream.SetLength(HEADER_SIZE);
                    WriteHeader(stream, 0, 0);
                }
                else
                {
                    WriteHeader(stream, header[0] + 1, header[1] - 1);
                }

                return item;
            }
        }

        private FileStream OpenFile()
        {
            return new FileStream(_Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        private object ReadHead(FileStream stream, int[] header)
        {
            if (header[1] == 0)
            {
                throw new InvalidOperationException("Queue is empty");
            }

            byte[] buffer = new byte[_ItemSize];
            stream.Position = HEADER_SIZE + (long)header[0] * _ItemSize;
            stream.Read(buffer, 0, buffer.Length);

            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), _ItemType);
            }
            finally
            {
                handle.Free();
            }
        }

        private static int[] ReadHeader(FileStream stream)
        {
            if (stream.Length < HEADER_SIZE)
            {
                return new int[] { 0, 0 };
            }

            BinaryReader reader = new BinaryReader(stream);
            stream.Position = 0;
            return new int[] { reader.ReadInt32(), reader.ReadInt32() };
        }

        private static void WriteHeader(FileStream stream, int head, int count)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            stream.Position = 0;
            writer.Write(head);
            writer.Write(count);
            writer.Flush();
        }
    }
}
