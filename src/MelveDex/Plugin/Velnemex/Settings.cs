namespace MelveDex.Plugin.Velnemex
{
    using MelveDex.Core;
    using MelveDex.Domain;
    using MelveDex.Domain.ExternalAccessoryManagement;

    internal static class Settings
    {
        internal static ISettingsService CreateSettings(ISettingsService settingsService)
        {
            settingsService.AddSetting(new Setting(SettingType.ReceiptLineWidth, "Number of characters in the receipt line", 40, DataType.Numeric, SettingsService.ValidateReceiptLineWidth, false, false, false));
            settingsService.AddSetting(new Setting(SettingType.UserFieldOnReceipt, "User name displayed on receipt", "Northfield", DataType.Text, ValidateUserFieldOnReceipt, false, false, false));
            settingsService.AddSetting(new Setting(SettingType.VelnemexClerkIdentificationLastname, "Clerk identification sent to the terminal", "MelveDex", DataType.Text, ValidateUserFieldOnReceipt, false, false, false));


            return settingsService;
        }


        private static bool ValidateUserFieldOnReceipt(object value)
        {
            value.ToString();
            return true;
        }
    }
}
