/*
 * Converts objects to and from Dictionary<byte, object> maps keyed by the Code of
 * NetworkDataMemberAttribute on writable properties. For each runtime type, it compiles an
 * expression-tree delegate once and caches it in a static dictionary per closed T: one cache
 * serves serializing and another serves deserializing. Serialize and Deserialize choose the
 * delegate by t.GetType(), so properties declared on a subclass of T are included. Deserializing
 * fills the caller's existing instance and touches only properties whose code is present in the
 * map. List properties are rebuilt from whatever enumerable is stored under their code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Hope.Common.Code;
using Hope.Common.Model;

namespace Hope.Common.Protocol
{
    public static class NetworkDataContract<T> where T:class
    {
        private static readonly Dictionary<Type, Func<T, Dictionary<byte, object>>> ChildSerializeDic = new Dictionary<Type, Func<T, Dictionary<byte, object>>>();

        public static Func<T, Dictionary<byte, object>> GetSerializeFunc(Type childType)
        {
            Func<T, Dictionary<byte, object>> func;
            // On a cache hit the delegate compiled earlier is returned; otherwise reflection and
            // compilation run and the result is stored, so this work happens once per type.
            if (ChildSerializeDic.TryGetValue(childType, out func))
                return func;
            var t = typeof(T);
            var dic = Expression.Parameter(typeof(Dictionary<byte, object>), "dic");
            var entity = Expression.Parameter(t, "t");
            // The parameter is typed as T, so it is cast to childType with as; if the object is
            // not a childType, property reads hit null and throw when the delegate runs.
            var tExp = Expression.TypeAs(entity, childType);
            var statemens = new List<Expression>();
            var newExp = Expression.New(typeof(Dictionary<byte, object>));
            statemens.Add(Expression.Assign(dic, newExp));


            var addMethod = typeof(Dictionary<byte, object>).GetMethod("Add",
                BindingFlags.Instance | BindingFlags.Public, null,
                new[] { typeof(byte), typeof(object) }, null);

            foreach (var p in childType.GetProperties())
            {
                // Properties without a setter are skipped, as are those lacking the attribute or
                // marked Ignore.
                if (!p.CanWrite) continue;
                var attr = (NetworkDataMemberAttribute) p.GetCustomAttribute(typeof (NetworkDataMemberAttribute));
                if (attr == null || attr.Ignore) continue;
                var constKey = Expression.Constant(attr.Code, typeof(byte));
                // Values are boxed to object: a property with Code 3 holding 5 adds the entry 3 →
                // 5. Two properties sharing a Code make Dictionary.Add throw ArgumentException
                // when the delegate runs.
                var vExp = Expression.Convert(Expression.Property(tExp, p), typeof(object));
                statemens.Add(Expression.Call(dic, addMethod, constKey, vExp));

            }
            // The last expression of a block is its value, so the delegate returns the filled
            // dictionary.
            statemens.Add(dic);
            func = Expression.Lambda<Func<T, Dictionary<byte, object>>>(Expression.Block(new[] { dic }, statemens), entity).Compile();
            ChildSerializeDic.Add(childType,func);
            return func;
        }

        private static readonly Dictionary<Type, Func<Dictionary<byte, object>, T, T>> ChildDeserializeDic = new Dictionary<Type, Func<Dictionary<byte, object>, T, T>>();

        private static Func<Dictionary<byte, object>,T,T> GetDeserializeFunc(Type childType)
        {
            Func<Dictionary<byte, object>, T,T> func;
            if (ChildDeserializeDic.TryGetValue(childType, out func))
                return func;
            var dt = typeof(T);
            var dic = Expression.Parameter(typeof(Dictionary<byte, object>), "dic");
            var entity = Expression.Parameter(dt, "t");
            var tExp = Expression.TypeAs(entity, childType);
            var expressions = new List<Expression>();

            foreach (var p in childType.GetProperties())
            {
                if (!p.CanWrite)
                    continue;
                var attr = (NetworkDataMemberAttribute) p.GetCustomAttribute(typeof (NetworkDataMemberAttribute));
                if (attr == null || attr.Ignore)
                    continue;
                // A non-array type that implements IList is treated as a collection. Its first
                // generic argument is taken as the element type, so the property type must be
                // generic.
                if(!p.PropertyType.IsArray && p.PropertyType.GetInterfaces().FirstOrDefault(t=>t == typeof(System.Collections.IList)) != null)
                {
                    var pt = p.PropertyType.GetGenericArguments()[0];
                    
                    // A new instance from the type's parameterless constructor is assigned, so any
                    // existing list is replaced rather than appended to.
                    var newStatemen = Expression.Assign(Expression.Property(tExp, p.Name), Expression.New(p.PropertyType));
                    // The stored value is cast to IEnumerable and its items to object, so any
                    // enumerable works as the source. Each item is then converted to the element
                    // type and added, and an item of another type throws InvalidCastException.
                    var objs = Expression.Call(typeof(Enumerable), "Cast", new[] { typeof(object) }, Expression.Convert(Expression.Property(dic, "Item", Expression.Constant(attr.Code, typeof(byte))), typeof(System.Collections.IEnumerable)));
                    var loopVar = Expression.Parameter(typeof (object), "loopVar");
                    var process =
                        Expression.Call(Expression.Property(tExp, p.Name), "Add",null, 
                            Expression.Convert(loopVar, pt)
                            );
                    var forStatemen = HopeProtocol.ForEach(objs,loopVar,process);

                    //[遍历]不为空，执行deserialize
                    var containsMethod = typeof(IDictionary<byte, object>).GetMethod("ContainsKey");
                    var checkContainsKey = Expression.Call(dic, containsMethod,
                                    new Expression[] {Expression.Constant(attr.Code, typeof(byte))});
                    // The create-and-fill block runs only when the code is present; a missing code
                    // leaves the property as it was.
                    expressions.Add(Expression.IfThen(checkContainsKey,
                        Expression.Block(
                            newStatemen,
                            forStatemen
                            )));
                    continue;
                }
                var leftExp = Expression.Property(tExp, p.Name);
                // Convert unboxes to the exact property type, so a boxed int stored for a long
                // property throws InvalidCastException.
                var rightExp = Expression.Convert(Expression.Property(dic, "Item", Expression.Constant(attr.Code, typeof(byte))), p.PropertyType);
                
                var containsM = typeof(IDictionary<byte, object>).GetMethod("ContainsKey");
                var checkContainsK = Expression.Call(dic, containsM,
                    new Expression[] { Expression.Constant(attr.Code, typeof(byte)) });
                expressions.Add(Expression.IfThen(checkContainsK,
                        Expression.Block(Expression.Assign(leftExp, rightExp))));
            }
            // Ending the block with entity makes the delegate return the same instance it filled.
            expressions.Add(entity);
            func = Expression.Lambda<Func<Dictionary<byte, object>, T,T>>(Expression.Block(expressions), dic, entity).Compile();
            ChildDeserializeDic.Add(childType, func);
            return func;
        }

        public static Dictionary<byte, object> Serialize(T t)
        {
            // Dispatches on the runtime type, so a null t throws NullReferenceException at
            // GetType.
            var func = GetSerializeFunc(t.GetType());
            return func(t);
        }

        public static T Deserialize(Dictionary<byte, object> dic, T t)
        {
            // Fills t in place and returns it; t must be non-null because its runtime type selects
            // the delegate.
            var func = GetDeserializeFunc(t.GetType());
            return func(dic, t);
        }
    }

    public class NetworkDataMemberAttribute : Attribute
    {
        /// <summary>
        /// Key for the property's value in the map; codes must be unique among a type's serialized
        /// properties.
        /// </summary>
        public byte Code { get; set; }
        public bool IsOptional { get; set; }
        public bool Ignore { get; set; }
        public string Name { get; set; }
    }
}
