/*
 * Keeps a first-in first-out queue of fixed-size records in a file and opens the file anew for
 * every call. Each call reads the header, acts, then writes the header back. Enqueue writes after
 * the last stored record and Dequeue only moves the head forward, so the file is cut back only
 * when its last item is taken. The record size is worked out once from the item type's public
 * fields; only string and DateTime fields are accepted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Meltatra.IO
{
    /// <summary>
    /// A first-in first-out queue of fixed-size records kept in a file, so its items survive a
    /// restart. The file holds the head index and the count, then the records: each public field
    /// of the item type in order, a string in the characters its MarshalAs SizeConst gives
    /// (UTF-16, zero-padded) and a DateTime in eight bytes.
    /// </summary>
    public class FileQueue
    {
        /// <summary>
        /// Two Int32 values at the start of the file: the head index, then the count.
        /// </summary>
        private const int HEADER_SIZE = 8;

        private readonly string _Path;
        private readonly Type _ItemType;
        private readonly int _Capacity;
        /// <summary>
        /// For example, one string field with SizeConst 20 plus one DateTime gives 40 + 8 = 48
        /// bytes.
        /// </summary>
        private readonly int _ItemSize;
        private readonly FieldInfo[] _Fields;

        public FileQueue(string path, Type itemType, int capacity)
        {
            _Path = path;
            _ItemType = itemType;
            _Capacity = capacity;
            _Fields = itemType.GetFields(BindingFlags.Public | BindingFlags.Instance);

            foreach (FieldInfo field in _Fields)
            {
                // FieldSize throws for any other field type, so an unsupported item type fails
                // here, at construction.
                _ItemSize += FieldSize(field);
            }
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

                // Capacity limits the count of queued items, not how far the head has moved into
                // the file.
                if (header[1] >= _Capacity)
                {
                    throw new InvalidOperationException("Queue is full");
                }

                byte[] buffer = new byte[_ItemSize];
                int offset = 0;

                foreach (FieldInfo field in _Fields)
                {
                    object value = field.GetValue(item);
                    byte[] data = field.FieldType == typeof(DateTime)
                        ? BitConverter.GetBytes(((DateTime)value).ToBinary())
                        : Encoding.Unicode.GetBytes((string)value ?? "");
                    // A string longer than its field is cut to the field's bytes; a shorter one
                    // leaves zero bytes, which ReadHead trims.
                    Array.Copy(data, 0, buffer, offset, Math.Min(data.Length, FieldSize(field)));
                    offset += FieldSize(field);
                }

                // Writes just past the last stored record; for example, head 2, count 3 and size
                // 48 give 8 + 5 × 48 = 248.
                stream.Position = HEADER_SIZE + (long)(header[0] + header[1]) * _ItemSize;
                stream.Write(buffer, 0, buffer.Length);
                // The header is written after the record, so the count grows only once the
                // record's bytes are in place.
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
                // ReadHead throws on an empty queue before the header is touched.
                object item = ReadHead(stream, header);

                if (header[1] == 1)
                {
                    // Emptied: the file starts over.
                    stream.SetLength(HEADER_SIZE);
                    WriteHeader(stream, 0, 0);
                }
                else
                {
                    // The dequeued record's bytes stay in the file; only the head index moves past
                    // them.
                    WriteHeader(stream, header[0] + 1, header[1] - 1);
                }

                return item;
            }
        }

        private FileStream OpenFile()
        {
            // OpenOrCreate turns a missing file into an empty one, which ReadHeader reads as head
            // 0, count 0.
            return new FileStream(_Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        private object ReadHead(FileStream stream, int[] header)
        {
            if (header[1] == 0)
            {
                throw new InvalidOperationException("Queue is empty");
            }

            byte[] buffer = new byte[_ItemSize];
            // Example: head 2 with 48-byte records reads from byte 8 + 96 = 104.
            stream.Position = HEADER_SIZE + (long)header[0] * _ItemSize;
            stream.Read(buffer, 0, buffer.Length);

            object item = Activator.CreateInstance(_ItemType);
            int offset = 0;

            foreach (FieldInfo field in _Fields)
            {
                field.SetValue(item, field.FieldType == typeof(DateTime)
                    ? (object)DateTime.FromBinary(BitConverter.ToInt64(buffer, offset))
                    : Encoding.Unicode.GetString(buffer, offset, FieldSize(field)).TrimEnd('\0'));
                offset += FieldSize(field);
            }

            return item;
        }

        private static int FieldSize(FieldInfo field)
        {
            if (field.FieldType == typeof(DateTime)) return 8;
            // SizeConst counts characters; UTF-16 uses two bytes each.
            if (field.FieldType == typeof(string)) return field.GetCustomAttribute<MarshalAsAttribute>().SizeConst * 2;

            throw new NotSupportedException(string.Format("{0} cannot be queued", field.FieldType));
        }

        private static int[] ReadHeader(FileStream stream)
        {
            // A new or shorter-than-header file reads as an empty queue.
            if (stream.Length < HEADER_SIZE)
            {
                return new int[] { 0, 0 };
            }

            // The reader is left undisposed, because disposing it would also close the caller's
            // stream.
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
            // Flush pushes the writer's buffered bytes into the stream before the caller disposes
            // it.
            writer.Flush();
        }
    }
}
