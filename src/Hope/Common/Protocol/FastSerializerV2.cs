/*
 * Builds, once per T, a pair of compiled expression-tree delegates that turn an instance of a
 * class into bytes and back, using reflection over T's public properties. Each property gets a
 * one-byte wire code: its NetworkDataMemberAttribute code normally, or its 1-based position among
 * all public properties when Debuger.debugMode is set, which also includes unmarked properties.
 * Serializing sends each property to a matching HopeProtocol write method on one MemoryStream.
 * Deserializing first has HopeProtocol.Deserialize fill a code-to-value dictionary, then copies
 * entries into a new T by code; both sides count properties the same way, so codes line up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using MongoDB.Bson;

namespace Hope.Common.Protocol
{
    public static class FastSerializerV2<T>
    {
        /// <summary>
        /// The argument must be a T; any other type fails the cast with InvalidCastException.
        /// </summary>
        public static byte[] Serialize(object x) => serializeFunc((T)x);

        public static object Deserialize(byte[] b) => deserializeFunc(b);

        /// <summary>
        /// Static fields of a generic class are initialised once per closed T, so reflection and
        /// compilation run only on the first use of each T. For a value type, string or ObjectId
        /// the builder returns null and no delegate exists.
        /// </summary>
        private static readonly Func<T, byte[]> serializeFunc = GetSerializeFunc();
        private static readonly Func<byte[], T> deserializeFunc = GetDeserializeFunc();

        /// <summary>
        /// Writes each included property, tagged with its code and type, as HopeProtocol.Deserialize reads it.
        /// </summary>
        private static Func<T, byte[]> GetSerializeFunc()
        {
            var obj = Expression.Parameter(typeof(T), "x");
            var ms = Expression.Parameter(typeof(MemoryStream), "ms");

            // Expression.Block rejects an empty list, so this no-op keeps the block valid when no
            // property is included.
            var expressions = new List<Expression> { Expression.Empty() };

            byte code = 0x00;
            var t = typeof(T);
            if (!t.IsClass || t == typeof(string) || t == typeof(ObjectId))
            {
                return null;
            }

            foreach (var prop in typeof(T).GetProperties())
            {
                // The counter advances before the skip check, so skipped properties still use up a
                // position. For example, the third public property gets code 3 in debug mode.
                // Being a byte, it wraps to 0 after 255.
                code++;
                var att = prop.GetCustomAttribute<NetworkDataMemberAttribute>();
                if (att == null && !Debuger.debugMode)
                    continue;

                var property = typeof(T).GetProperty(prop.Name);
                var member = Expression.Property(obj, property);
                // The conditional reads att.Code only outside debug mode, where att is known to be
                // non-null.
                var wireCode = Expression.Constant(Debuger.debugMode ? code : att.Code, typeof(byte));
                var includeTypeInfo = Expression.Constant(true, typeof(bool));

                if (prop.PropertyType.IsEnum)
                {
                    var method = typeof(HopeProtocol).GetMethod("Serialize", new[] { typeof(byte), typeof(byte), typeof(MemoryStream), typeof(bool) });
                    // Enums go through the byte overload, so an enum value of 2 is written as byte
                    // 2.
                    expressions.Add(Expression.Call(method, Expression.Convert(member, typeof(byte)), wireCode, ms, includeTypeInfo));
                }
                else if (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(List<>) && prop.PropertyType.GetGenericArguments()[0].IsClass && prop.PropertyType.GetGenericArguments()[0] != typeof(string))
                {
                    var elementType = prop.PropertyType.GetGenericArguments()[0];
                    var method = typeof(HopeProtocol).GetMethods().FirstOrDefault(p => p.Name == "SerializeListCustom");
                    method = method.MakeGenericMethod(elementType);
                    expressions.Add(Expression.Call(method, member, wireCode, ms, includeTypeInfo));
                }
                else
                {
                    // Only an overload whose first parameter is exactly the property type matches,
                    // so derived or nullable types need their own overload.
                    var method = typeof(HopeProtocol).GetMethods().FirstOrDefault(p => p.Name == "Serialize" && p.GetParameters()[0].ParameterType == prop.PropertyType);
                    if (method != null)
                    {
                        expressions.Add(Expression.Call(method, member, wireCode, ms, includeTypeInfo));
                    }
                    else
                    {
                        // Unsupported types are only logged and left out.
                        Console.WriteLine("funName not supported for " + prop.PropertyType);
                    }
                }
            }

            var body = Expression.Block(expressions);

            // The stream is a block-local variable, and the block's value is its final expression,
            // the ToArray result.
            var lambda = Expression.Lambda<Func<T, byte[]>>(
                Expression.Block(
                    new[] { ms },
                    Expression.Assign(ms, Expression.New(typeof(MemoryStream))),
                    body,
                    Expression.Call(ms, "ToArray", null)
                )
            , obj);

            return lambda.Compile();
        }

        private static Func<byte[], T> GetDeserializeFunc()
        {
            var ms = Expression.Parameter(typeof(byte[]), "b");
            var obj = Expression.Parameter(typeof(T), "x");
            var dic = Expression.Parameter(typeof(Dictionary<byte, object>), "dic");

            var t = typeof(T);
            if (!t.IsClass || t == typeof(string))
            {
                return null;
            }

            var expressions = new List<Expression> { Expression.Empty() };
            byte code = 0x00;

            foreach (var prop in typeof(T).GetProperties())
            {
                code++;
                var att = prop.GetCustomAttribute<NetworkDataMemberAttribute>();
                // 调试模式下，全部都要
                if (att == null && !Debuger.debugMode)
                    continue;
                byte wireCode = Debuger.debugMode ? code : att.Code;

                // Any property but an array implementing IList goes to ConvertList using its first
                // generic argument, so a non-generic list type would fail when this is built.
                if (!prop.PropertyType.IsArray && prop.PropertyType.GetInterfaces().FirstOrDefault(p => p == typeof(System.Collections.IList)) != null)
                {
                    var method = typeof(HopeProtocol).GetMethods().FirstOrDefault(p => p.Name == "ConvertList").MakeGenericMethod(prop.PropertyType.GetGenericArguments()[0]);
                    expressions.Add(
                        Expression.Call(method,
                        dic,
                        Expression.Constant(wireCode, typeof(byte)),
                        Expression.Property(obj, typeof(T).GetProperty(prop.Name))
                        ));
                }
                else
                {
                    // ConvertSingle is closed over the property's own type and receives the
                    // dictionary, the wire code and the property of the new object.
                    var method = typeof(HopeProtocol).GetMethods().FirstOrDefault(p => p.Name == "ConvertSingle").MakeGenericMethod(prop.PropertyType);
                    expressions.Add(
                        Expression.Call(method,
                        dic,
                        Expression.Constant(wireCode, typeof(byte)),
                        Expression.Property(obj, typeof(T).GetProperty(prop.Name))
                        ));
                }
            }

            var body = Expression.Block(expressions);

            var label = Expression.Label(typeof(T));
            var lambda = Expression.Lambda<Func<byte[], T>>(
                Expression.Block(
                    new[] { dic, obj },
                    Expression.Assign(dic, Expression.New(typeof(Dictionary<byte, object>))),
                    Expression.Assign(obj, Expression.New(typeof(T))),
                    Expression.Call(typeof(HopeProtocol).GetMethod("Deserialize", new[] { typeof(byte[]), typeof(Dictionary<byte, object>) }), ms, dic),
                    body,
                    Expression.Return(label, obj),
                    Expression.Label(label, obj)
                )
            , ms);

            return lambda.Compile();
        }
    }
}
