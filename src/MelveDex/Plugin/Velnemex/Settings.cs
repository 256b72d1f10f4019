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
            settingsService.AddSetting(new Setting(SettingType.VelnemexTerminalAddress, "Address of the Velnemex terminal", "127.0.0.1", DataType.Text, ValidateUserFieldOnReceipt, false, false, false));
            settingsService.AddSetting(new Setting(SettingType.VelnemexTerminalPort, "TCP port of the Velnemex terminal", 20007, DataType.Numeric, ValidateTerminalPort, false, false, false));


            return settingsService;
        }


        private static bool ValidateUserFieldOnReceipt(object value)
        {
            // Accepts any non-null value; a null value throws when ToString is called.
            value.ToString();
            return true;
        }

        private static bool ValidateTerminalPort(object value)
        {
            int port;
            // Accepts text that parses as an int from 1 to 65535, so "20007" passes while "0" and
            // "65536" fail.
            return int.TryParse(value.ToString(), out port) && port > 0 && port < 65536;
        }
    }
}
