/*
 * Static serialize and deserialize pairs that turn game values into fixed-length byte arrays and
 * back, with the value passed or returned as object. Each serializer casts its argument on entry,
 * so a value of the wrong type throws InvalidCastException. Floats go through the private
 * SerializeFloat and DeserializeFloat helpers and are stored big-endian. Integers are written with
 * BitConverter in the host's byte order. A BattleUnitId is packed into a single byte, and DateTime
 * values are counted in seconds from the shared StartTime. Each fixed-layout deserializer reads
 * the exact offsets its serializer writes, so a shorter array throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Hope.Common.Code;
using Hope.Common.Model;

namespace Hope.Common.Protocol
{
    public static class CustomProtocol
    {
        /// <summary>
        /// DataContract序列化
        /// </summary>
        public static byte[] SerializeDataContract(object x)
        {
            return null;
        }

        /// <summary>
        /// DataContract反序列化;
        /// </summary>
        public static object DeserializeDataContract(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            ms.Write(data, 0, data.Length);
            // Write leaves the position at the end of the stream, so it is reset to 0 here;
            // without this Deserialize would find no data to read.
            ms.Position = 0;

            return bf.Deserialize(ms);
        }

        /// <summary>
        /// Writes the four bytes of x into dst starting at offset, in big-endian order; dst must
        /// hold at least offset + 4 bytes.
        /// </summary>
        private static void SerializeFloat(float x, byte[] dst, int offset)
        {
            // BlockCopy only works on primitive arrays, so the float is wrapped in a one-element
            // array to copy its raw bytes.
            float[] temp = new[] { x };
            System.Buffer.BlockCopy(temp, 0, dst, offset, 4);
            if (System.BitConverter.IsLittleEndian)
            {
                // Little-Endian, convert to Network byte order
                byte swap = dst[offset];
                byte swap1 = dst[1 + offset];

                // The two swaps reverse the four bytes, so b0 b1 b2 b3 becomes b3 b2 b1 b0.
                dst[offset] = dst[3 + offset];
                dst[1 + offset] = dst[2 + offset];

                dst[2 + offset] = swap1;
                dst[3 + offset] = swap;
            }
        }

        /// <summary>
        /// Inverse of SerializeFloat: it reads four big-endian bytes starting at offset.
        /// </summary>
        private static float DeserializeFloat(byte[] data, int offset)
        {
            if (System.BitConverter.IsLittleEndian)
            {
                // Little-Endian, convert to host order
                // From Network byte order
                var endianCorrectedData = new byte[] { 0, 0, 0, data[offset] };
                // The copy holds the input bytes in reverse order, so data b0 b1 b2 b3 becomes b3
                // b2 b1 b0 before ToSingle reads it in host order.
                endianCorrectedData[2] = data[1 + offset];
                endianCorrectedData[1] = data[2 + offset];
                endianCorrectedData[0] = data[3 + offset];
                return System.BitConverter.ToSingle(endianCorrectedData, 0);
            }
            // On a big-endian host network order already matches host order, so the bytes are read
            // in place.
            return System.BitConverter.ToSingle(data, offset);
        }

        /// <summary>
        /// 序列化Vector
        /// </summary>
        public static byte[] SerializeVector(object x)
        {
            // Produces 12 bytes with X at 0, Y at 4 and Z at 8; DeserializeVector reads the same
            // offsets.
            var vX = (Vector)x;
            var data = new byte[sizeof(float) + sizeof(float) + sizeof(float)];
            SerializeFloat(vX.X, data, 0);
            SerializeFloat(vX.Y, data, sizeof(float));
            SerializeFloat(vX.Z, data, sizeof(float) + sizeof(float));
            return data;
        }

        /// <summary>
        ///序列化BattleUnitId
        /// </summary>
        public static byte[] SerializeBattleUnitId(object x)
        {
            var buId = (BattleUnitId)x;
            // Packs the id into one decimal-weighted byte: Camp counts hundreds, Row counts tens
            // and Order counts units, using the enums' underlying values. Values 2, 1 and 3 give
            // 213. The int sum is cast to byte, so a sum above 255 keeps only its low 8 bits.
            var ret = (byte)((byte)buId.Camp * 100 + (byte)buId.Row * 10 + (byte)buId.Order);
            return new[] { ret };
        }

        /// <summary>
        /// 反序列化BattleUnitId
        /// </summary>
        public static object DeserializeBattleUnitId(byte[] data)
        {
            var val = data[0];
            BattleCamp camp;
            BattleRow row;
            BattleUnitOrder order;

            // The hundreds digit is read by threshold, not by division: a value above 200 is 蓝方,
            // and anything else, including exactly 200, is 红方.
            if (val > 200)
            {
                camp = BattleCamp.蓝方;
                // A remainder above 20 means 后排, with order equal to what is left after
                // subtracting 20; otherwise the row is 前排 and 10 is subtracted. For example, 223
                // gives 后排 with order 3, and 212 gives 前排 with order 2.
                if (val - 200 > 20)
                {
                    row = BattleRow.后排;
                    order = (BattleUnitOrder)(val - 200 - 20);
                }
                else
                {
                    row = BattleRow.前排;
                    order = (BattleUnitOrder)(val - 200 - 10);
                }
            }
            else
            {
                camp = BattleCamp.红方;
                // The lower range is split the same way: 123 gives 红方, 后排 and order 3, while 112
                // gives 红方, 前排 and order 2.
                if (val - 100 > 20)
                {
                    row = BattleRow.后排;
                    order = (BattleUnitOrder)(val - 100 - 20);
                }
                else
                {
                    row = BattleRow.前排;
                    order = (BattleUnitOrder)(val - 100 - 10);
                }
            }

            return new BattleUnitId(camp, row, order);
        }

        public static byte[] SerializeGain(object x)
        {
            // The layout is 5 bytes: Id in byte 0, then V as a 4-byte int in host byte order,
            // unlike the big-endian floats.
            var bi = (IntItem)x;
            var bytes = new byte[1 + BitConverter.GetBytes(bi.V).Length];
            var temp = BitConverter.GetBytes(bi.V);
            bytes[0] = bi.Id;
            Buffer.BlockCopy(temp, 0, bytes, 1, 4);
            return bytes;
        }

        public static object DeserializeGain(byte[] data)
        {
            // Reads Id from byte 0 and V from bytes 1 to 4, so data needs at least 5 bytes.
            return new IntItem { Id = data[0], V = BitConverter.ToInt32(data, 1) };
        }
        
        /// <summary>
        /// 序列化匕巍资源包
        /// </summary>
        public static byte[] SerializeDaoChangResource(object x)
        {
            var bi = (DaoChangResource)x;
            // Six host-order ints in 24 bytes: Level at 0, Amount at 4, Max at 8, Output at 12,
            // WorkerAmount at 16 and WorkerMax at 20; DeserializeDaoChangResource reads the same
            // offsets.
            var bytes = new byte[6 * 4]; //Int * 6
            var temp1 = BitConverter.GetBytes(bi.Level);
            var temp2 = BitConverter.GetBytes(bi.Amount);
            var temp3 = BitConverter.GetBytes(bi.Max);
            var temp4 = BitConverter.GetBytes(bi.Output);
            var temp5 = BitConverter.GetBytes(bi.WorkerAmount);
            var temp6 = BitConverter.GetBytes(bi.WorkerMax);
            Buffer.BlockCopy(temp1, 0, bytes, 0, 4);
            Buffer.BlockCopy(temp2, 0, bytes, 4, 4);
            Buffer.BlockCopy(temp3, 0, bytes, 8, 4);
            Buffer.BlockCopy(temp4, 0, bytes, 12, 4);
            Buffer.BlockCopy(temp5, 0, bytes, 16, 4);
            Buffer.BlockCopy(temp6, 0, bytes, 20, 4);
            return bytes;
        }
        
        /// <summary>
        /// 反序列化匕巍资源包
        /// </summary>
        public static object DeserializeDaoChangResource(byte[] data)
        {
            return new DaoChangResource
            {
                Level = BitConverter.ToInt32(data, 0),
                Amount = BitConverter.ToInt32(data, 4),
                Max = BitConverter.ToInt32(data, 8),
                Output = BitConverter.ToInt32(data, 12),
                WorkerAmount = BitConverter.ToInt32(data, 16),
                WorkerMax = BitConverter.ToInt32(data, 20)
            };
        }

        public static byte[] SerializeSpell(object x)
        {
            // Two bytes, Id followed by V, each stored as a single byte.
            var bi = (ByteItem)x;
            var bytes = new byte[2];
            bytes[0] = bi.Id;
            bytes[1] = bi.V;
            return bytes;
        }

        public static object DeserializeSpell(byte[] data)
        {
            return new ByteItem { Id = data[0], V = data[1] };
        }

        public static byte[] SerializeIntInt(object x)
        {
            // Eight bytes, with Id at 0 and V at 4, both as host-order ints.
            var bi = (IntIntItem)x;
            var bytes = new byte[4 + 4];
            var temp1 = BitConverter.GetBytes(bi.Id);
            var temp2 = BitConverter.GetBytes(bi.V);
            Buffer.BlockCopy(temp1, 0, bytes, 0, 4);
            Buffer.BlockCopy(temp2, 0, bytes, 4, 4);
            return bytes;
        }

        public static object DeserializeIntInt(byte[] data)
        {
            return new IntIntItem { Id = BitConverter.ToInt32(data, 0), V = BitConverter.ToInt32(data, 4) };
        }

        /// <summary>
        /// Reference point for the DateTime encoding: the Unix epoch passed through the current
        /// time zone's ToLocalTime. It is computed once, when the class initializes.
        /// </summary>
        public static DateTime StartTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        /// <summary>
        /// 序列化DateTime 整数
        /// </summary>
        public static byte[] SerializeDateTime(object x)
        {
            // Whole seconds since StartTime, truncated toward zero by the int cast, so 90.7
            // seconds is stored as 90 in 4 host-order bytes; a time before StartTime gives a
            // negative count.
            int seconds = (int)((DateTime)x - StartTime).TotalSeconds;
            var bytes = new byte[4];
            Buffer.BlockCopy(System.BitConverter.GetBytes(seconds), 0, bytes, 0, 4);
            return bytes;
        }

        /// <summary>
        /// 反序列化DateTime;
        /// </summary>
        public static object DeserializeDateTime(byte[] data)
        {
            var s = System.BitConverter.ToInt32(data, 0);
            // Adds the stored seconds back to StartTime, so the sub-second part dropped during
            // serialization stays lost.
            return StartTime.AddSeconds(s);
        }

        /// <summary>
        /// 反序列化Vector
        /// </summary>
        public static object DeserializeVector(byte[] data)
        {
            // Reads X, Y and Z from offsets 0, 4 and 8 in big-endian order, mirroring
            // SerializeVector; data needs 12 bytes.
            return new Vector(DeserializeFloat(data, 0), DeserializeFloat(data, 4), DeserializeFloat(data, 8));
        }

        /// <summary>
        /// 序列化BoundingBox
        /// </summary>
        public static byte[] SerializeBoundingBox(object x)
        {
            var box = (BoundingBox)x;
            // 24 bytes: Min X, Y and Z at 0, 4 and 8, then Max X, Y and Z at 12, 16 and 20, each
            // written big-endian by SerializeFloat.
            var data = new byte[4 * 6];
            SerializeFloat(box.Min.X, data, 0);
            SerializeFloat(box.Min.Y, data, sizeof(float));
            SerializeFloat(box.Min.Z, data, sizeof(float) + sizeof(float));

            SerializeFloat(box.Max.X, data, sizeof(float) + sizeof(float) + sizeof(float));
            SerializeFloat(box.Max.Y, data, sizeof(float) + sizeof(float) + sizeof(float) + sizeof(float));
            SerializeFloat(box.Max.Z, data, sizeof(float) + sizeof(float) + sizeof(float) + sizeof(float) + sizeof(float));
            return data;
        }
    }
}
