// Stand-in for Fasterflect 1.x (namespace Fasterflect): the two Construct calls the program makes,
// done with plain reflection.
using System;
using System.Reflection;

namespace Fasterflect
{
    /// <summary>
    /// Creates objects of a type known only at run time.
    /// </summary>
    public static class ExtensionApi
    {
        private const BindingFlags InstanceConstructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Creates an instance through the type's parameterless constructor.
        /// </summary>
        public static object Construct(this Type type)
        {
            return Construct(type, Type.EmptyTypes, new object[0]);
        }

        /// <summary>
        /// Creates an instance through the constructor whose parameter types are paramTypes.
        /// </summary>
        public static object Construct(this Type type, Type[] paramTypes, object[] parameters)
        {
            ConstructorInfo constructor = type.GetConstructor(InstanceConstructors, null, paramTypes, null);
            if (constructor == null)
            {
                throw new MissingMethodException(type.FullName, ".ctor");
            }
            return constructor.Invoke(parameters);
        }
    }
}
