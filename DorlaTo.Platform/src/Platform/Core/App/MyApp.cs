/*
 * Provides process-wide access points for the platform: a lazily built service locator over a
 * Unity container, a façade whose layers come from extension methods, a shared network state, and
 * the platform host address. It also provides a singleton MyApp that holds one static object per
 * type and maps relative paths against the startup directory. ServiceLocator and Instance are each
 * created on first use under the same lock. HostUri is read from configuration on first read
 * unless it has already been set.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using CommonServiceLocator;
using Unity;

namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 平台应用：服务定位器（Unity 容器）、门面、网络状态、平台地址和进程内的静态对象
    /// </summary>
    public partial class MyApp
    {
        /// <summary>
        /// One lock guards both lazy creations, so two threads asking at once still get a single
        /// container and a single MyApp.
        /// </summary>
        static readonly object sync = new object();
        static MyApp instance;
        static IServiceLocator serviceLocator;
        static Uri hostUri;

        /// <summary>
        /// 服务定位器；第一次使用时建立 Unity 容器并注册平台服务（MyApp.Registrations.cs）
        /// </summary>
        public static IServiceLocator ServiceLocator
        {
            get
            {
                lock (sync)
                {
                    if (serviceLocator == null)
                    {
                        var container = new UnityContainer();
                        // Registrations run before the locator is stored, so no caller ever sees a
                        // half-filled container.
                        Register(container);
                        serviceLocator = new UnityServiceLocator(container);
                    }
                    return serviceLocator;
                }
            }
        }

        /// <summary>门面：各层服务的入口（DaoLayer() 等扩展方法）</summary>
        public static IFacade Facade { get; } = new Facade();

        public static MyApp Instance
        {
            get
            {
                lock (sync)
                {
                    if (instance == null)
                        instance = new MyApp();
                    return instance;
                }
            }
        }

        public static INetworkContext NetworkContext { get; } = new NetworkContext();

        /// <summary>
        /// 平台服务器地址（以 / 结尾），默认取 appSettings 的 platformHostUri
        /// </summary>
        public static Uri HostUri
        {
            get
            {
                if (hostUri == null)
                {
                    // A missing or empty platformHostUri leaves hostUri null, so this getter
                    // returns null and checks the configuration again on each later read.
                    string setting = ConfigurationManager.AppSettings["platformHostUri"];
                    if (!string.IsNullOrEmpty(setting))
                        hostUri = new Uri(setting);
                }
                return hostUri;
            }
            set { hostUri = value; }
        }

        /// <summary>
        /// 程序根目录，相对路径都基于它（默认程序所在目录）
        /// </summary>
        public string StartupPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Keyed by type, so each type holds at most one object, and SetStaticObject replaces any
        /// object already stored for that type.
        /// </summary>
        readonly Dictionary<Type, object> staticObjects = new Dictionary<Type, object>();

        public T GetStaticObject<T>()
        {
            lock (staticObjects)
            {
                object value;
                // A type never set yields default(T), which is null for reference types.
                return staticObjects.TryGetValue(typeof(T), out value) ? (T)value : default(T);
            }
        }

        public void SetStaticObject<T>(T value)
        {
            lock (staticObjects)
                staticObjects[typeof(T)] = value;
        }

        /// <summary>
        /// 相对程序根目录的路径转为完整路径
        /// </summary>
        public string MapFilePath(string path)
        {
            // Path.Combine returns path unchanged when it is already rooted, so absolute paths
            // ignore StartupPath. For example, "data/a.db" under "C:\App\" becomes
            // "C:\App\data/a.db".
            return Path.Combine(StartupPath, path);
        }
    }

    /// <summary>
    /// IServiceLocator over the Unity container.
    /// </summary>
    class UnityServiceLocator : ServiceLocatorImplBase
    {
        readonly IUnityContainer container;

        public UnityServiceLocator(IUnityContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.ResolveAll(serviceType);
        }
    }
}
