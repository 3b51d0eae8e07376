// The invoker factory WeakDelegate<T> and WeakMulticastDelegate<T> use: the same class as Zenrovio.DataTracking's (Zenrovio.DataTracking.WPFHelper), here in this namespace.
using System;
using System.Text;
using System.Reflection;
using System.Globalization;

namespace Zenrovio.Framework
{
    public sealed class DynamicInvokerFactory<T> where T : class
    {
        #region Fields

        static Type _type = null;
        static ParameterInfo[] _paramInfo = null;

        #endregion


        #region Methods

        public static void RegisterDelegateType()
        {
            if (_type != null)
                return;

            //Make sure we got a delegate type.
            if (!typeof(T).IsSubclassOf(typeof(Delegate)))
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The template type provided '{0}.{1}' is not a delegate type.",
                    typeof(T).Namespace,
                    typeof(T).Name));

            // Build the name of the helper class that implements a strongly typed DynamicInvoker.

            StringBuilder code = new StringBuilder();
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            _paramInfo = invoke.GetParameters();

            if (_paramInfo.Length > 10)
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The DynamicInvoker class is only capable of handling delegates with 10 arguments or less. Delegate type {0}",
                    typeof(T).Namespace,
                    typeof(T).Name));

            if (invoke.ReturnType != typeof(void))
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The DynamicInvoker class is only capable of handling delegates with void return types. Delegate type {0}",
                    typeof(T).Namespace,
                    typeof(T).Name));

            code.AppendFormat(
                CultureInfo.InvariantCulture,
                "{0}.DynamicInvokerHelper",
                typeof(DynamicInvoker).Namespace);

            if (_paramInfo.Length > 0)
            {
                code.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "`{0}[",
                    _paramInfo.Length);

                for (int i = 0; i < _paramInfo.Length; ++i)
                {

                    if (i > 0)
                        code.Append(",");

                    if (_paramInfo[i].ParameterType.IsByRef)
                        throw new InvalidOperationException(string.Format(
                            CultureInfo.InvariantCulture,
                            "The DynamicInvoker class cannot handle 'ref' or 'out' arguments. Delegate type {0}",
                            typeof(T).Namespace,
                            typeof(T).Name));

                    code.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "[{0}]",
                        _paramInfo[i].ParameterType.AssemblyQualifiedName);
                }

                code.Append("]");
            }

            try
            {
                _type = Assembly.GetExecutingAssembly().GetType(code.ToString());
            }
            catch (Exception)
            {
            }

        }

        public static ParameterInfo[] GetParameters()
        {
            if (_type == null)
                RegisterDelegateType();

            return _paramInfo;
        }

        public static T CreateDelegate(DynamicInvoker target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            if (_type == null)
                RegisterDelegateType();

            object helper = Activator.CreateInstance(_type, target);

            return (T)(object)Delegate.CreateDelegate(typeof(T), helper, "Invoke");
        }

        public static DynamicInvoker CreateDynamicInvoker(T handler)
        {
            if (handler == null)
                throw new ArgumentNullException("target");

            if (_type == null)
                RegisterDelegateType();

            return new DynamicInvoker(((DynamicInvokerHelperBase)Activator.CreateInstance(_type, handler)).DynamicInvoke);
        }

        #endregion
    }

    #region DynamicInvokerHelper classes

    internal abstract class DynamicInvokerHelperBase
    {
        protected DynamicInvoker _target;

        public abstract void DynamicInvoke(object[] args);

        protected DynamicInvokerHelperBase()
        {
        }

        protected DynamicInvokerHelperBase(DynamicInvoker target)
        {
            _target = target;
        }

        protected void HandleException(TargetInvocationException ex)
        {
            if (ex.InnerException == null)
                throw ex;

            Exception newEx = null;
            try
            {
                newEx = (Exception)Activator.CreateInstance(
                    ex.InnerException.GetType(),
                    new object[] { ex.InnerException.Message, ex.InnerException });
            }
            catch (Exception)
            {
            }

            if (newEx != null)
                throw newEx;

            throw ex.InnerException;
        }
    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// través da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate();

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker handler)
            : base(handler)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke()
        {
            try
            {
                _target(new object[]
                {

                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion


        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler();
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com um argumento.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a)
        {
            try
            {
                _target(new object[]
                {
                    a
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0]);
        }

        #endregion

    }
    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com dois argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b)
        {
            try
            {
                _target(new object[]
                {
                    a,b
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0],(T2)args[1]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com três argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c)
        {
            try
            {
                _target(new object[]
                {
                    a,b,c
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion


        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0],(T2)args[1],(T3)args[2]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com quatro argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d)
        {
            try
            {
                _target(new object[]
                {
                    a,b,c,d
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion


        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0],(T2)args[1],(T3)args[2],(T4)args[3]);
        }

        #endregion
    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com cinco argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e)
        {
            try
            {
                _target(new object[]
                {
                    a,b,c,d,e
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0],(T2)args[1],(T3)args[2],(T4)args[3],(T5)args[4]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com seis argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5, T6> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f);

        #endregion

        #region Fields

        private MyDelegate _handler;

        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }

        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f)
        {
            try
            {
                _target(new object[]
                {
                    a,b,c,d,e,f
                });
            }
            catch(TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0],(T2)args[1],(T3)args[2],(T4)args[3],(T5)args[4],(T6)args[5]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com sete argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5, T6, T7> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g);


        #endregion

        #region Fields

        private MyDelegate _handler;


        #endregion


        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }



        #endregion


        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g)
        {
            try
            {
                _target(new object[]
                {
                a,b,c,d,e,f,g
                });
            }
            catch (TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com oito argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> 
    /// e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5, T6, T7, T8> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h);


        #endregion

        #region Fields

        private MyDelegate _handler;


        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }


        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h)
        {
            try
            {
                _target(new object[]
                {
                a,b,c,d,e,f,g, h
                });
            }
            catch (TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6], (T8)args[7]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com nove argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5, T6, T7, T8, T9> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i);


        #endregion

        #region Fields

        private MyDelegate _handler;


        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }


        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i)
        {
            try
            {
                _target(new object[]
                {
                a,b,c,d,e,f,g, h, i
                });
            }
            catch (TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6], (T8)args[7], (T9)args[8]);
        }

        #endregion

    }

    /// <summary>
    /// Representa a classe auxiliar para chamada dinâmica de métodos com dez argumentos.
    /// </summary>
    /// <remarks>
    /// Não utilizar diretamente: as suas funcionalidades estão disponíveis
    /// através da classe <see cref="DynamicInvoker"/> e das classes genéricas <see cref="DynamicInvoker{T}"/>.
    /// </remarks>
    class DynamicInvokerHelper<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : DynamicInvokerHelperBase
    {
        #region Nested types

        private delegate void MyDelegate(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j);


        #endregion

        #region Fields

        private MyDelegate _handler;


        #endregion

        #region Constructors

        public DynamicInvokerHelper(DynamicInvoker target)
            : base(target)
        {
        }

        public DynamicInvokerHelper(Delegate target)
        {
            _handler = (MyDelegate)Delegate.CreateDelegate(typeof(MyDelegate), target.Target, target.Method);
        }


        #endregion

        #region Methods

        public void Invoke(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f, T7 g, T8 h, T9 i, T10 j)
        {
            try
            {
                _target(new object[]
                {
                a,b,c,d,e,f,g, h, i,j
                });
            }
            catch (TargetInvocationException ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region DynamicInvokerHelperBase Members

        public override void DynamicInvoke(object[] args)
        {
            _handler((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6], (T8)args[7], (T9)args[8], (T10)args[9]);
        }

        #endregion

    }
    #endregion
}
