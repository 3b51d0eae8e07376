using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class TypeMappedFactory<I> where I : class
    {
        private Dictionary<Type, Func<I>> typeConstructorMapping = new Dictionary<Type, Func<I>>();
        private Dictionary<Type, I> resultCache = new Dictionary<Type, I>();

        public TypeMappedFactory()
        {
        }

        public T GetInstance<T>() where T : class, I
        {
            Type type = typeof(T);

            if (resultCache.ContainsKey(type))
            {
                return resultCache[type] as T;
            }

            if (typeConstructorMapping.ContainsKey(type) == false)
            {
                return null as T;
            }

            resultCache[type] = (typeConstructorMapping[type].Invoke() as T);

            return resultCache[type] as T;
        }

        public void Add<T>(Func<I> builder) where T : I
        {
            Type type = typeof(T);
            // Dropping the cached instance makes the next GetInstance<T> call run the new builder
            // instead of returning the object made by the old one.
            if (resultCache.ContainsKey(type))
            {
                resultCache.Remove(type);
            }

            typeConstructorMapping[type] = builder;

        }
    }
}
