using System.ComponentModel;
using Meltatra.SerialPortManager;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// Shows a settings object as a nested, expandable entry in a PropertyGrid.
    /// </summary>
    public class PublicTypeConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// Offers the machine's serial ports for PortName, and still takes a typed name.
    /// </summary>
    public class SerialPortNameTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(SerialManager.GetComports());
        }
    }
}
