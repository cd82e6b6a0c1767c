using System.Runtime.Serialization;

namespace Brarovo.StoreHouseInterface
{
    /// <summary>
    /// A till's sales export setting: whether its sales are exported, and to which department.
    /// </summary>
    [DataContract]
    public class ExportToStoreHouseConfigurationItem
    {
        public ExportToStoreHouseConfigurationItem(bool isChecked, int cashRegister, string department)
        {
            Checked = isChecked;
            CashRegister = cashRegister;
            Department = department;
        }

        [DataMember]
        public bool Checked { get; set; }

        [DataMember]
        public int CashRegister { get; set; }

        [DataMember]
        public string Department { get; set; }
    }
}
