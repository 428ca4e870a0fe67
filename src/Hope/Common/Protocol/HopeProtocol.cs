/*
 * Encodes typed values into a compact keyed byte stream and decodes such a stream back into a
 * dictionary from key byte to boxed value. Each entry is an optional key byte, an optional
 * TypeInfo byte and a payload. Lists and strings carry a two-byte count from BitConverter, so the
 * writer and the reader must share byte order. Types outside the built-in set go through four
 * static registries filled by registType, which map a runtime type to a one-byte code and to
 * delegates that turn an instance into bytes and back. Deserialize fills the dictionary, and the
 * Convert helpers then copy entries by key into fields, properties or lists.
 */
using Hope.Common.Protocol;
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Hope.Common.Protocol
{
    /// <summary>
    /// All state lives in static dictionaries shared by every caller. A custom type must be
    /// registered before it is written or read; otherwise Serialize writes nothing for it and
    /// ReadCustomObject skips it and yields null.
    /// </summary>
    public static class HopeProtocol
    {
        /// <summary>
        /// Each member's position becomes its wire code once registType&lt;T&gt; casts it to byte,
        /// so Vector is 0 and DaoChangResource is 21. Inserting or reordering members changes the
        /// codes that both ends agree on.
        /// </summary>
        public enum CustomTypeCodes : int
        {
            Vector,
            BattleUnitId,
            Gain,
            BoundingBox,
            IGameDataContract,
            IGameDataContract1,
            PlayerEntity,
            Chess,
            Spell,
            ObjectId,
            SuitEntity,
            CreatureAttribute,
            PropEntity,
            BattleClientInput,
            BattleState,
            MmoClientItem,
            DateTime,
            IntIntItem,
            PropRequirementItem,
            LandVector,
            LandRegion,
            DaoChangResource,
        }

        /// <summary>
        /// Adds the type to all four registries, but each map keeps its first entry, so
        /// re-registering does nothing and conflicts are not reported. Example: registering type A
        /// with code 5 and then type B with code 5 leaves code 5 decoding as A, while B still
        /// serializes with code 5.
        /// </summary>
        public static void registType(Type type, byte code, Func<object, byte[]> serializer, Func<byte[], object> deserializer)
        {
            if (!SerializeDic.ContainsKey(type))
            {
                SerializeDic.Add(type, serializer);
            }

            if (!DeserializeDic.ContainsKey(type))
            {
                DeserializeDic.Add(type, deserializer);
            }


            if (!CustomCodeToType.ContainsKey(code))
            {
                CustomCodeToType.Add(code, type);
            }

            if (!CustomTypeToCode.ContainsKey(type))
            {
                CustomTypeToCode.Add(type, code);
            }
        }

        /// <summary>
        /// Takes the code from the enum member and binds both delegates to
        /// FastSerializerV2&lt;T&gt;, then defers to the non-generic overload and its first-wins
        /// rules.
        /// </summary>
        public static void registType<T>(CustomTypeCodes customType)
        {
            var code = (byte)customType;
            var type = typeof(T);
            Func<object, byte[]> serializer = FastSerializerV2<T>.Serialize;
            Func<byte[], object> deserializer = FastSerializerV2<T>.Deserialize;
            registType(type, code, serializer, deserializer);
        }

        /// <summary>
        /// Serialize looks these delegates up by the exact runtime type from GetType(), so a
        /// derived type is not matched by its base type's entry.
        /// </summary>
        public static Dictionary<Type, Func<object, byte[]>> SerializeDic = new Dictionary<Type, Func<object, byte[]>>();
        public static Dictionary<Type, Func<byte[], object>> DeserializeDic = new Dictionary<Type, Func<byte[], object>>();
        /// <summary>
        /// The two directions are kept in separate maps because the writer turns a type into a
        /// code, while the reader turns the code back into the type whose deserializer it calls.
        /// </summary>
        public static Dictionary<byte, Type> CustomCodeToType = new Dictionary<byte, Type>();
        public static Dictionary<Type, byte> CustomTypeToCode = new Dictionary<Type, byte>();

        /// <summary>
        /// 序列化ObjectId
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static byte[] SerializeObjectId(object objectId)
        {
            // Together with DeserializeObjectId, this pair fits the delegate shapes that the
            // non-generic registType takes. The cast throws if the argument is not an ObjectId.
            return ((ObjectId)objectId).ToByteArray();
        }


        /// <summary>
        /// 反序列化ObjectId
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static object DeserializeObjectId(byte[] b)
        {
            // Inverse of SerializeObjectId, rebuilding the id from the bytes that ToByteArray
            // produced.
            return new ObjectId(b);
        }


        /// <summary>
        /// Writes the key, the dedicated ObjectId type byte and the raw id bytes with no length
        /// prefix, because Deserialize reads a fixed 12 bytes for this type.
        /// </summary>
        public static void Serialize(this ObjectId data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.ObjectId, includeTypeInfo);
            var objectBytes = data.ToByteArray();
            ms.Write(objectBytes, 0, objectBytes.Length);
        }

        /// <summary>
        /// Reads one custom payload: a code byte unless the caller passes one, then a two-byte
        /// length and that many bytes, which go to the registered deserializer. Elements of a
        /// custom array carry no code of their own, so Deserialize passes the array's single code
        /// here.
        /// </summary>
        private static object ReadCustomObject(byte[] data, ref int index, byte? custom_type = null)
        {
            if (custom_type == null)
            {
                custom_type = ReadByte(data, ref index);
            }

            Type type;
            // An unknown code still has a length prefix, so the payload is skipped to keep the
            // index aligned for the next entry. Null is returned and then stored under the key.
            if (!CustomCodeToType.TryGetValue(custom_type.Value, out type))
            {
                short skipped = ReadShort(data, ref index);
                index += skipped;
                return null;
            }

            short length = ReadShort(data, ref index);
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(data, index, bytes, 0, length);
            index += length;
            return DeserializeDic[type](bytes);
        }

        /// <summary>
        /// Each reader decodes at the current index with BitConverter in machine byte order and
        /// advances the index by the width it read. A truncated buffer throws rather than returning
        /// partial data.
        /// </summary>
        private static float ReadFloat(byte[] data, ref int index)
        {
            float res = BitConverter.ToSingle(data, index);
            index += 4;
            return res;
        }

        private static int ReadInt(byte[] data, ref int index)
        {
            int res = BitConverter.ToInt32(data, index);
            index += 4;
            return res;
        }

        private static byte ReadByte(byte[] data, ref int index)
        {
            byte res = data[index];
            index += 1;
            return res;
        }

        /// <summary>
        /// BitConverter.ToBoolean treats any nonzero byte as true, and a bool takes exactly one
        /// byte on the wire.
        /// </summary>
        private static bool ReadBool(byte[] data, ref int index)
        {
            bool res = BitConverter.ToBoolean(data, index);
            index += 1;
            return res;
        }

        private static short ReadShort(byte[] data, ref int index)
        {
            short res = BitConverter.ToInt16(data, index);
            index += 2;
            return res;
        }

        private static long ReadLong(byte[] data, ref int index)
        {
            long res = BitConverter.ToInt64(data, index);
            index += 8;
            return res;
        }

        private static double ReadDouble(byte[] data, ref int index)
        {
            double res = BitConverter.ToDouble(data, index);
            index += 8;
            return res;
        }

        /// <summary>
        /// A string is a two-byte count of encoded bytes, not characters, followed by that many
        /// UTF-8 bytes.
        /// </summary>
        private static string ReadString(byte[] data, ref int index)
        {
            short length = ReadShort(data, ref index);
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(data, index, bytes, 0, length);
            string res = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            index += length;
            return res;
        }

        /// <summary>
        /// The second byte of every entry is one of these values, taken from member position: Byte
        /// is 0, Int is 6, Custom is 16 and ObjectId is 21. Members must keep their order to stay
        /// readable.
        /// </summary>
        public enum TypeInfo : byte
        {
            Byte, ByteArray,
            Bool, BoolArray,
            Short, ShortArray,
            Int, IntArray,
            Long, LongArray,
            Float, FloatArray,
            Double, DoubleArray,
            String, StringArray,
            Custom, CustomArray,
            Dict, DictArray,
            ObjectArray,
            ObjectId,
            Vector,
            BattleUnitId,
        }

        #region 序列化
        /// <summary>
        /// Writes the header and then the four BitConverter bytes. With key 3 and type info on, the
        /// stream receives 3, then 6, then the int's four bytes.
        /// </summary>
        public static void Serialize(this int data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Int, includeTypeInfo);
            var bytes = BitConverter.GetBytes(data);
            ms.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Null and empty lists write nothing at all, not even the key, so the reader finds no
        /// entry and the Convert helpers leave the target unchanged. Otherwise the layout is the
        /// header, a two-byte count, then four bytes per element.
        /// </summary>
        public static void Serialize(List<int> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.IntArray, includeTypeInfo);
            WriteListSize(data.Count, ms);

            foreach (int i in data)
            {
                var bytes = BitConverter.GetBytes(i);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this byte data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Byte, includeTypeInfo);
            ms.WriteByte(data);
        }


        public static void Serialize(List<byte> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.ByteArray, includeTypeInfo);
            WriteListSize(data.Count, ms);

            // Copies the list into one array so all elements go out in a single write, one byte
            // each.
            var bytes = new byte[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                bytes[i] = data[i];
            }

            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(this bool data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Bool, includeTypeInfo);
            // Single bools are written as 1 or 0, which matches the one byte that ReadBool
            // consumes.
            ms.WriteByte(data ? (byte)1 : (byte)0);
        }

        public static void Serialize(List<bool> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.BoolArray, includeTypeInfo);
            WriteListSize(data.Count, ms);
            foreach (bool b in data)
            {
                // BitConverter.GetBytes(bool) yields a single byte, so list elements have the same
                // width as single values.
                var bytes = BitConverter.GetBytes(b);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this short data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Short, includeTypeInfo);
            var bytes = BitConverter.GetBytes(data);
            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(List<short> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.ShortArray, includeTypeInfo);
            WriteListSize(data.Count, ms);
            foreach (short s in data)
            {
                var bytes = BitConverter.GetBytes(s);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this double data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Double, includeTypeInfo);
            var bytes = BitConverter.GetBytes(data);
            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(List<double> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.DoubleArray, includeTypeInfo);
            WriteListSize(data.Count, ms);
            foreach (double d in data)
            {
                var bytes = BitConverter.GetBytes(d);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this float data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Float, includeTypeInfo);
            var bytes = BitConverter.GetBytes(data);
            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(List<float> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.FloatArray, includeTypeInfo);
            WriteListSize(data.Count, ms);

            foreach (float f in data)
            {
                var bytes = BitConverter.GetBytes(f);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this long data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            WriteHeader(key, ms, TypeInfo.Long, includeTypeInfo);
            var bytes = BitConverter.GetBytes(data);
            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(List<long> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.LongArray, includeTypeInfo);
            WriteListSize(data.Count, ms);
            foreach (long l in data)
            {
                var bytes = BitConverter.GetBytes(l);
                ms.Write(bytes, 0, bytes.Length);
            }
        }

        public static void Serialize(this string data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            // A null string writes nothing, so the key is absent on the reading side.
            if (data == null)
                return;

            WriteHeader(key, ms, TypeInfo.String, includeTypeInfo);
            var bytes = Encoding.UTF8.GetBytes(data);
            // The byte count is cast to short, so the two-byte prefix can only represent encodings
            // of up to 32767 bytes.
            byte[] length = BitConverter.GetBytes((short)bytes.Length);

            ms.Write(length, 0, length.Length);
            ms.Write(bytes, 0, bytes.Length);
        }

        public static void Serialize(List<string> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.StringArray, includeTypeInfo);
            WriteListSize(data.Count, ms);

            // Elements are written with key 0 and no type byte, so each one is just a length plus
            // bytes. A null element becomes an empty string because every counted slot must hold a
            // length prefix.
            foreach (string str in data)
                Serialize(str ?? string.Empty, 0, ms, false);
        }

        /// <summary>
        /// Dispatches a boxed value by its exact runtime type. The casts select the typed overloads
        /// for built-in scalars and ObjectId; anything else falls through to the custom registries.
        /// Lists match none of the scalar branches and also reach the custom lookup, so typed lists
        /// should go through their own overloads.
        /// </summary>
        public static void Serialize(this object data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null)
                return;

            var type = data.GetType();
            if (type == typeof(int))
            {
                Serialize((int)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(ObjectId))
            {
                Serialize((ObjectId)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(bool))
            {
                Serialize((bool)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(byte))
            {
                Serialize((byte)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(short))
            {
                Serialize((short)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(long))
            {
                Serialize((long)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(double))
            {
                Serialize((double)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(float))
            {
                Serialize((float)data, key, ms, includeTypeInfo);
                return;
            }
            else if (type == typeof(string))
            {
                Serialize((string)data, key, ms, includeTypeInfo);
                return;
            }

            Func<object, byte[]> value;

            // A type with no serializer, or with a serializer but no code, produces no bytes at
            // all, so its key is simply missing when read.
            if (SerializeDic.TryGetValue(data.GetType(), out value))
            {
                byte typeCode;
                if (CustomTypeToCode.TryGetValue(data.GetType(), out typeCode))
                {
                    WriteHeader(key, ms, TypeInfo.Custom, includeTypeInfo);
                    var bytes = value.Invoke(data);
                    byte[] length = BitConverter.GetBytes((short)bytes.Length);
                    // With type info the payload is code, length and bytes. Without it the code is
                    // left out, because SerializeListCustom writes one code for the whole array
                    // and Deserialize hands that code to ReadCustomObject.
                    if (includeTypeInfo)
                    {
                        ms.WriteByte(typeCode);
                        ms.Write(length, 0, length.Length);
                        ms.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        ms.Write(length, 0, length.Length);
                        ms.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// The layout is the header with CustomArray, one type code for T, a two-byte count, then
        /// each element as length plus bytes. The code lookup throws KeyNotFoundException for an
        /// unregistered T, and it happens after the header has already reached the stream.
        /// </summary>
        public static void SerializeListCustom<T>(List<T> data, byte key, System.IO.MemoryStream ms, bool includeTypeInfo = true)
        {
            if (data == null || data.Count == 0)
                return;

            WriteHeader(key, ms, TypeInfo.CustomArray, includeTypeInfo);
            ms.WriteByte(CustomTypeToCode[typeof(T)]);
            WriteListSize(data.Count, ms);

            foreach (var obj in data)
            {
                // Each element goes through the object overload with key 0 and no type info. The
                // reader decodes every element with T's code, so each payload must come from that
                // same registered serializer.
                Serialize(obj, 0, ms, false);
            }
        }

        private static void WriteListSize(int count, System.IO.MemoryStream ms)
        {
            // Counts are cast to short, so a list longer than 32767 elements does not fit the
            // two-byte prefix.
            byte[] length = BitConverter.GetBytes((short)count);
            ms.Write(length, 0, length.Length);
        }

        /// <summary>
        /// Key 0 suppresses the key byte, which is how nested elements leave it out. Deserialize
        /// always reads a key byte and a type byte first, so top-level entries need a nonzero key
        /// and type info turned on.
        /// </summary>
        private static void WriteHeader(byte key, System.IO.MemoryStream ms, TypeInfo typeInfo, bool includeTypeInfo = true)
        {
            if (key > 0)
                ms.WriteByte(key);
            if (includeTypeInfo)
                ms.WriteByte((byte)typeInfo);
        }
        #endregion

        #region 转换

        /// <summary>
        /// The unboxing cast needs the exact stored type. A value stored as short cannot be read as
        /// int; the InvalidCastException is printed and the field keeps its value. A null entry,
        /// such as one from an unknown custom code, assigns null for reference types but throws and
        /// is printed for value types.
        /// </summary>
        public static void ConvertSingle<TargetT>(Dictionary<byte, object> dic, byte code, ref TargetT prop)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                try
                {
                    prop = (TargetT)value;
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }


        /// <summary>
        /// Unlike ConvertSingle, these typed helpers have no catch, so a wrong stored type or a
        /// null entry throws to the caller.
        /// </summary>
        public static void ConvertSingleInt(Dictionary<byte, object> dic, byte code, ref int targetObj)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                targetObj = (int)value;
            }
        }

        public static void ConvertSingleByte(Dictionary<byte, object> dic, byte code, ref byte targetObj)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                targetObj = (byte)value;
            }
        }

        public static void ConvertSingleObjectId(Dictionary<byte, object> dic, byte code, ref ObjectId targetObj)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                targetObj = (ObjectId)value;
            }
        }

        /// <summary>
        /// Uses the same exact-type cast as ConvertSingle but writes through reflection into a
        /// property of the given instance. Cast and SetValue failures are printed and leave the
        /// property unchanged.
        /// </summary>
        public static void ConvertSingleTest<TargetT>(Dictionary<byte, object> dic, byte code, object instance, PropertyInfo property)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                try
                {
                    property.SetValue(instance, ((TargetT)value), null);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Copies the stored sequence element by element into a fresh List&lt;T&gt; and assigns it
        /// to the property, replacing any list already there. The stored value may be a List from a
        /// typed array or the object[] that Deserialize builds for custom arrays, since both
        /// implement IList.
        /// </summary>
        public static void ConvertListTest<T>(Dictionary<byte, object> dic, byte code, object instance, PropertyInfo property)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                if (value == null)
                {
                    return;
                }
                List<T> targetProp = new List<T>();
                // If the stored value is not an IList, the as-cast yields null and the foreach
                // throws.
                foreach (var element in value as System.Collections.IList)
                {
                    // Each element is cast to T, so a custom array containing null elements from
                    // an unknown code fails here when T is a value type.
                    targetProp.Add((T)element);
                }
                property.SetValue(instance, targetProp, null);
            }
        }

        /// <summary>
        /// Builds an expression tree that behaves like a foreach over the collection: get the
        /// enumerator, call MoveNext until it returns false, and on each pass assign Current to
        /// loopVar and run loopContent. The collection expression must implement
        /// IEnumerable&lt;T&gt; for loopVar's type, because GetEnumerator is taken from that
        /// interface.
        /// </summary>
        public static Expression ForEach(Expression collection, ParameterExpression loopVar, Expression loopContent)
        {
            var elementType = loopVar.Type;
            var enumerableType = typeof(System.Collections.Generic.IEnumerable<>).MakeGenericType(elementType);
            var enumeratorType = typeof(System.Collections.Generic.IEnumerator<>).MakeGenericType(elementType);

            var enumeratorVar = Expression.Variable(enumeratorType, "enumerator");
            var getEnumeratorCall = Expression.Call(collection, enumerableType.GetMethod("GetEnumerator"));
            var enumeratorAssign = Expression.Assign(enumeratorVar, getEnumeratorCall);

            // MoveNext is declared on the non-generic IEnumerator, which IEnumerator<T> inherits,
            // so the method is looked up there.
            var moveNextCall = Expression.Call(enumeratorVar, typeof(System.Collections.IEnumerator).GetMethod("MoveNext"));

            var breakLabel = Expression.Label("LoopBreak");

            // loopVar is declared in the inner block so it is in scope next to loopContent on each
            // pass. The else branch jumps to breakLabel, which ends the loop.
            var loop = Expression.Block(new[] { enumeratorVar },
                enumeratorAssign,
                Expression.Loop(
                    Expression.IfThenElse(
                        Expression.Equal(moveNextCall, Expression.Constant(true)),
                        Expression.Block(new[] { loopVar },
                            Expression.Assign(loopVar, Expression.Property(enumeratorVar, "Current")),
                            loopContent
                        ),
                        Expression.Break(breakLabel)
                    ),
                breakLabel)
            );

            return loop;
        }

        /// <summary>
        /// Fills the caller's list in place rather than replacing it: it creates one when prop is
        /// null, clears it, then adds every stored element cast to T. A missing key or a null entry
        /// leaves prop untouched, contents included.
        /// </summary>
        public static void ConvertList<T>(Dictionary<byte, object> dic, byte code, ref IList<T> prop)
        {
            object value;
            if (dic.TryGetValue(code, out value))
            {
                if (value == null)
                {
                    return;
                }
                if (prop == null)
                {
                    prop = new List<T>();
                }
                prop.Clear();
                foreach (object element in value as System.Collections.IList)
                {
                    prop.Add((T)element);
                }
            }
        }

        /// <summary>
        /// Concatenates the arrays in argument order, first summing their lengths to size the
        /// result. Example: {1, 2} and {3} give {1, 2, 3}.
        /// </summary>
        public static byte[] MergeByteArray(params byte[][] blist)
        {
            int iIndex = 0;
            int iAllLength = 0;

            //总长度
            byte[] ret;
            foreach (byte[] res in blist)
            {
                iAllLength += res.Length;
            }

            //初始化存储内容
            ret = new byte[iAllLength];
            foreach (byte[] res in blist)
            {
                Buffer.BlockCopy(res, 0, ret, iIndex, res.Length);
                iIndex += res.Length;
            }
            return ret;
        }

        /// <summary>
        /// Builds a fresh six-byte entry: the key, the Int type byte, then the four int bytes.
        /// includeTypeInfo is not consulted, and the array in ms is replaced rather than appended
        /// to.
        /// </summary>
        public static void SerializeInt(this int data, byte key, ref byte[] ms, bool includeTypeInfo = true)
        {
            var bytes = BitConverter.GetBytes(data);

            byte[] header = new byte[2];
            header[0] = key;
            header[1] = (byte)TypeInfo.Int;

            ms = MergeByteArray(header, bytes);
        }

        /// <summary>
        /// Widens the byte to a two-byte short and places it at offsets 2 and 3 of a six-byte array
        /// marked as Int, leaving offsets 4 and 5 zero. Example: 5 with key 1 gives 1, 6, the
        /// short's bytes and two zeros, which ReadInt reads back as 5 on a little-endian machine.
        /// </summary>
        public static void SerializeByte(this byte data, byte key, ref byte[] ms, bool includeTypeInfo = true)
        {
            var bytes = BitConverter.GetBytes((short)data);

            ms = new byte[6];
            ms[0] = key;
            ms[1] = (byte)TypeInfo.Int;

            Buffer.BlockCopy(bytes, 0, ms, 2, bytes.Length);
        }

        public static double totalTime = 0;
        /// <summary>
        /// Walks the buffer from the start, reading a key byte, a type byte and that type's payload
        /// until the index reaches the end. Entries go into the caller's dictionary with Add, so a
        /// key already present, from this buffer or from before the call, throws ArgumentException.
        /// </summary>
        public static void Deserialize(byte[] data, Dictionary<byte, object> dic)
        {
            int index = 0;
            short count = 0;
            // A buffer cut off inside an entry makes a Read helper throw. The loop only stops
            // cleanly when the last payload ends exactly at the buffer's end.
            while (index < data.Length)
            {
                // Read key and change the type
                var key = ReadByte(data, ref index);
                var typeValue = (TypeInfo)ReadByte(data, ref index);

                switch (typeValue)
                {
                    case TypeInfo.Byte:
                        {
                            var value = ReadByte(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.ByteArray:
                        {
                            // count is a short shared by all the array cases and re-read from the
                            // stream for each one. A negative count skips the loop and stores an
                            // empty list.
                            count = ReadShort(data, ref index);

                            List<byte> arr = new List<byte>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadByte(data, ref index));
                            }

                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Bool:
                        {
                            var value = ReadBool(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.BoolArray:
                        {
                            count = ReadShort(data, ref index);
                            List<bool> arr = new List<bool>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadBool(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Short:
                        {
                            var value = ReadShort(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.ShortArray:
                        {
                            count = ReadShort(data, ref index);
                            List<short> arr = new List<short>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadShort(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Int:
                        {
                            var value = ReadInt(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.IntArray:
                        {
                            count = ReadShort(data, ref index);
                            List<int> arr = new List<int>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadInt(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Long:
                        {
                            long value = ReadLong(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.LongArray:
                        {
                            count = ReadShort(data, ref index);
                            List<long> arr = new List<long>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadLong(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Float:
                        {
                            float value = ReadFloat(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.FloatArray:
                        {
                            count = ReadShort(data, ref index);
                            List<float> arr = new List<float>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadFloat(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Double:
                        {
                            double value = ReadDouble(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.DoubleArray:
                        {
                            count = ReadShort(data, ref index);
                            List<double> arr = new List<double>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadDouble(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.String:
                        {
                            var value = ReadString(data, ref index);
                            dic.Add(key, value);
                        }
                        break;
                    case TypeInfo.StringArray:
                        {
                            count = ReadShort(data, ref index);
                            List<string> arr = new List<string>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadString(data, ref index));
                            }
                            dic.Add(key, arr);
                        }
                        break;
                    case TypeInfo.Custom:
                        {
                            // ReadCustomObject reads the code byte itself here, and an
                            // unregistered code stores null under the key.
                            dic.Add(key, ReadCustomObject(data, ref index));
                        }
                        break;
                    case TypeInfo.CustomArray:
                        {
                            byte typeCode = ReadByte(data, ref index);

                            count = ReadShort(data, ref index);
                            List<object> arr = new List<object>();
                            for (int i = 0; i < count; i++)
                            {
                                arr.Add(ReadCustomObject(data, ref index, typeCode));
                            }
                            // Custom arrays are stored as object[], not as a List, so readers must
                            // treat the value as an IList rather than a typed list.
                            dic.Add(key, arr.ToArray());
                        }
                        break;
                    case TypeInfo.ObjectId:
                        {
                            // ObjectId payloads are a fixed 12 bytes with no length prefix,
                            // matching what the ObjectId Serialize overload writes.
                            byte[] objectIdBytes = new byte[12];
                            Buffer.BlockCopy(data, index, objectIdBytes, 0, 12);
                            index += 12;
                            var objectId = new ObjectId(objectIdBytes);
                            dic.Add(key, objectId);
                        }
                        break;
                    case TypeInfo.Vector:
                        {
                            // Vector and BattleUnitId payloads also have fixed widths, 12 bytes
                            // and 1 byte, and those bytes are handed to CustomProtocol for
                            // decoding.
                            byte[] vectorBytes = new byte[12];
                            Buffer.BlockCopy(data, index, vectorBytes, 0, 12);
                            index += 12;
                            dic.Add(key, CustomProtocol.DeserializeVector(vectorBytes));
                        }
                        break;
                    case TypeInfo.BattleUnitId:
                        {
                            byte[] unitIdBytes = new byte[1];
                            Buffer.BlockCopy(data, index, unitIdBytes, 0, 1);
                            index += 1;
                            dic.Add(key, CustomProtocol.DeserializeBattleUnitId(unitIdBytes));
                        }
                        break;
                    default:
                        {
                            // For an unlisted type byte, only the key and type bytes are consumed
                            // before the next entry is read.
                            continue;
                        }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Plain holder of six integer values. It has a member in CustomTypeCodes, so once registered
    /// it travels as a custom payload.
    /// </summary>
    public class DaoChangResource
    {
        public int Level { get; set; }
        public int Amount { get; set; }
        public int Max { get; set; }
        public int Output { get; set; }
        public int WorkerAmount { get; set; }
        public int WorkerMax { get; set; }
    }
}
