// Stands in for the MelveDex host's SDK: the settings service that the host hands the plug-in, and its logger.
using MelveDex.Domain;
using System;
using System.Collections.Generic;
using System.IO;

namespace MelveDex.Core
{
    public interface ISettingsService
    {
        void AddSetting(Setting setting);
        string GetValueString(SettingType settingType);
        int GetValueInt(SettingType settingType);
    }

    public class Setting
    {
        public Setting(SettingType settingType, string description, object defaultValue, DataType dataType, Func<object, bool> validate, bool hidden, bool readOnly, bool restartNeeded)
        {
            SettingType = settingType;
            Value = defaultValue;
            Validate = validate;
        }

        public SettingType SettingType { get; }
        public object Value { get; set; }
        public Func<object, bool> Validate { get; }
    }

    public class SettingsService : ISettingsService
    {
        private readonly Dictionary<SettingType, Setting> settings = new Dictionary<SettingType, Setting>();

        public void AddSetting(Setting setting)
        {
            settings[setting.SettingType] = setting;
        }

        // How the host sets a value: the setting's own validation decides whether it is taken.
        public void SetValue(SettingType settingType, object value)
        {
            if (!settings[settingType].Validate(value))
                throw new ArgumentException(value + " is not a valid value for " + settingType);
            settings[settingType].Value = value;
        }

        public string GetValueString(SettingType settingType)
        {
            return settings[settingType].Value.ToString();
        }

        public int GetValueInt(SettingType settingType)
        {
            return Convert.ToInt32(settings[settingType].Value);
        }

        static public bool ValidateReceiptLineWidth(object value)
        {
            int width;
            return int.TryParse(value.ToString(), out width) && width > 0;
        }
    }

    public class Logger
    {
        private readonly TextWriter writer;

        public Logger(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Log(LoggingLevel level, string text)
        {
            writer.WriteLine(level + ": " + text);
        }
    }
}
