/*
 * Holds one lazily created instance per type T, built through a constructor of T that takes a
 * Transaction.
 */
using System;
using SuperMap.RealEstate.ServiceModel;
namespace GARNETO.Common
{
    /// <summary>
    /// 单例模式
    /// </summary>
    public class SingleBase<T> where T : class
    {
        public static readonly object SyncObject = new object();
        private static T _instance;
        public static T GetInstance(Transaction transaction)
        {
            // With double-checked locking, only the first call creates the instance; transaction
            // arguments on later calls are ignored.
            if (_instance == null)
            {
                lock (SyncObject)
                {
                    if (_instance == null)
                    {
                        _instance = (T)Activator.CreateInstance(typeof(T), transaction);
                    }
                }
            }
            return _instance;
        }
        public static void SetInstance(T value)
        {
            // Replaces the shared instance; null makes the next GetInstance build a new one.
            _instance = value;
        }
    }
}
