using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Synchronization
{
    /// <summary>
    /// Model for determining synchronization capabilities
    /// </summary>
    [DataContract]
    public class SynchronizationInfo
    {
        /// <summary>
        /// Max parallel threads for syncronization
        /// </summary>
        [DataMember]
        public int MaxParallelThreadsCount { get; set; }
        /// <summary>
        /// Max products of registred type
        /// </summary>
        [DataMember]
        public int MaxRegisteredProductsCount { get; set; }
        /// <summary>
        /// Max products of unregistred type
        /// </summary>
        [DataMember]
        public int MaxQuarantineContainersCount { get; set; }
        /// <summary>
        /// Count of registred products
        /// </summary>
        [DataMember]
        public int RegistredProductsCount { get; set; }
        /// <summary>
        /// Count of unregistred products
        /// </summary>
        [DataMember]
        public int QuarantineContainersCount { get; set; }
    }
}
