/*
 * Reads the tested Android device list from its XML resource into a list of model-name settings.
 * Each device element needs model_name and may carry a disable flag, which defaults to false.
 * Entries keep document order, and repeated models are kept as separate entries.
 * TestedAndroidDeviceSettings returns the list that parsing filled.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Misc;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public class TestedAndroidDevicesDataImpl : XMLDataImpl, TestedAndroidDevicesData
    {
        private static readonly string TESTED_DEVICES_XML_FILE = "StaticData/tested_android_devices";

        private static readonly string DEVICE_ELEMENT_NAME = "device";
        private static readonly string MODEL_ATTRIBUTE_NAME = "model_name";
        private static readonly string DISABLE_ATTRIBUTE_NAME = "disable";

        private readonly List<TestedDeviceSetting> testedDeviceSettings = new List<TestedDeviceSetting>();

        public TestedAndroidDevicesDataImpl(XMLParser xmlParser) : base(xmlParser)
        {
        }

        protected override string GetXmlFilePath()
        {
            return TESTED_DEVICES_XML_FILE;
        }

        protected override void parseXml(XMLElement rootElement)
        {
            IEnumerable<XMLNode> deviceNodes = rootElement.GetChildren(DEVICE_ELEMENT_NAME);

            foreach(XMLNode deviceNode in deviceNodes)
            {
                // model_name is read without a ContainsKey check, so every device element must
                // have it.
                string modelName = deviceNode.AttributesMap[MODEL_ATTRIBUTE_NAME].value;
                bool disable = false;
                if (deviceNode.AttributesMap.ContainsKey(DISABLE_ATTRIBUTE_NAME))
                {
                    disable = deviceNode.AttributesMap[DISABLE_ATTRIBUTE_NAME].BoolValue();
                }
                testedDeviceSettings.Add(new TestedDeviceSetting(modelName, disable));
            }
        }

        public List<TestedDeviceSetting> TestedAndroidDeviceSettings
        {
            get
            {
                return testedDeviceSettings;
            }
        }
    }
}
