/*
 * Gives one lazily built instance per type argument, which the alternate-namespace subclass
 * shares, and declares an empty generic service base.
 */
using System;

namespace Singleton
{
    /// <summary>
    /// 单例：每个类型只创建一个对象
    /// </summary>
    public class NormalSingleton<T> where T : new()
    {
        /// <summary>
        /// Lazy's default mode is thread-safe, so racing first calls still build one T; the derived
        /// class inherits this same static.
        /// </summary>
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance => _instance.Value;
    }
}

namespace Nova.SampleFrameWork.Common
{
    /// <summary>
    /// 同一个单例的另一个名字
    /// </summary>
    public class NormalSingleton<T> : Singleton.NormalSingleton<T> where T : new()
    {
    }
}

namespace SI.ControllerMode
{
    /// <summary>
    /// 服务基类
    /// </summary>
    public abstract class AbstractService<T>
    {
    }
}
