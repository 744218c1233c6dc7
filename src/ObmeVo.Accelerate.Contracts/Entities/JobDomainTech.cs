/*
 * Names one domain or technology entry with a type string and an integer OrderType, each marked as
 * a DataMember.
 */
using GalaSoft.MvvmLight;
using System;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    /// <summary>
    /// Derives from ObservableObject directly rather than from BaseEntity, so it has change
    /// notification but is not a BaseEntity.
    /// </summary>
    [DataContract]
    public class JobDomainTech : ObservableObject
    {
        private string _name;
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }

        private string _type;
        [DataMember]
        public string Type
        {
            get { return _type; }
            set { Set(() => Type, ref _type, value); }
        }

        private int _orderType;
        [DataMember]
        public int OrderType
        {
            get { return _orderType; }
            set { Set(()=> OrderType, ref _orderType, value); }
        }
    }
}
