// Application settings: the masks of the tax number on the fiscalization page. The literal prefix
// ("C.I.F.:RO", 9 characters, or "C.I.F.:", 7) is what FiscalizationInfoModel.Validate strips.
namespace brimelio.FiscalPOS.UI.Properties
{
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue(@"\C\.I\.F\.\:RO0999999999")]
        public string FiscalizationMaskVatRegistered
        {
            get { return (string)this["FiscalizationMaskVatRegistered"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue(@"\C\.I\.F\.\:0999999999")]
        public string FiscalizationMaskNotVatRegistered
        {
            get { return (string)this["FiscalizationMaskNotVatRegistered"]; }
        }
    }
}
