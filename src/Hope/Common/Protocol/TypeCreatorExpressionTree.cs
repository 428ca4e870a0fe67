/*
 * Creates instances of a type chosen at run time and returns them typed as TParent. GetNewFunction
 * compiles a delegate once per child type and stores it in a ConcurrentDictionary. The delegate
 * calls the type's first public constructor and casts the result with as. Both TryCreate overloads
 * call that delegate and report whether the cast gave a non-null value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Hope.Common.Protocol
{
    /// <summary>
    /// 创建TypeCreatorExpressionTree类
    /// 构造并缓存Parent的子类型的构造函数，以解决接口约束不能使用空构造函数的问题
    /// </summary>
    /// <typeparam name="TParent"></typeparam>
    public static class TypeCreatorExpressionTree<TParent>
    {
        private static readonly ConcurrentDictionary<Type, Func<TParent>> ChildDictionary = new ConcurrentDictionary<Type, Func<TParent>>();

        public static Func<TParent> GetNewFunction(Type childType)
        {
            Func<TParent> func;
            if (ChildDictionary.TryGetValue(childType, out func))
                return func;
            var instance = Expression.Parameter(childType, "c"); //用于存放实例化的对象(一个可变的名称为"c"的childType类型的对象变量)
            var retLable = Expression.Label(childType);          //生成一个返回值标签
            // Expression.New with a ConstructorInfo only accepts constructors without parameters,
            // so the first public one returned must take no arguments. With no public constructor,
            // ctor is null and building the expression fails.
            var ctor = childType.GetConstructors().FirstOrDefault();   //生成childType的构造函数元数据
            // 赋值 new childType();
            var variableExpressions = new[] { instance };

            // The Return jumps to retLable, whose default value is instance, so the block
            // evaluates to the new object.
            var expressions = new Expression[]
                {
                    Expression.Assign(instance, Expression.New(ctor)),      //instance = new T();
                    Expression.Return(retLable,instance),                   //返回值为instance
                    Expression.Label(retLable, instance)                    //声明标签，返回值为instance
                };

            func = Expression.Lambda<Func<TParent>>( //强类型化委托
                // 将Expression转为TParent
                Expression.TypeAs(
                    Expression.Block(variableExpressions, expressions),
                    typeof(TParent)),
                null).Compile();               //生成委托
            // If two threads build the same type at once, TryAdd keeps the first delegate stored,
            // while this call still returns its own.
            ChildDictionary.TryAdd(childType, func);
            return func;
        }

        /// <summary>
        /// 尝试获得某一子类的实例
        /// </summary>
        public static bool TryCreate(Type childType, out TParent parent)
        {
            parent = GetNewFunction(childType)();
            // False means childType is not assignable to TParent, because the as cast then yields
            // null.
            return parent != null;
        }

        /// <summary>
        /// 尝试获得TParent的实例
        /// </summary>
        public static bool TryCreate(out TParent parent)
        {
            parent = GetNewFunction(typeof(TParent))();
            return parent != null;
        }
    }
}
