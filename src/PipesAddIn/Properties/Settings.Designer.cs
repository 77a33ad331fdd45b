/*
 * Hand-written: the add-in's user-scoped settings, each a string that the Configs and Styles
 * panels read and write and save at once. The names start empty, so the panels store the first
 * listed name; cover, arcia and maxSlope (a percentage) start as numbers.
 */
using System.Configuration;

namespace Pipes.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string surfaceRef
        {
            get { return (string)this["surfaceRef"]; }
            set { this["surfaceRef"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string catalog
        {
            get { return (string)this["catalog"]; }
            set { this["catalog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public string cover
        {
            get { return (string)this["cover"]; }
            set { this["cover"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.1")]
        public string arcia
        {
            get { return (string)this["arcia"]; }
            set { this["arcia"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public string maxSlope
        {
            get { return (string)this["maxSlope"]; }
            set { this["maxSlope"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string alignLabel
        {
            get { return (string)this["alignLabel"]; }
            set { this["alignLabel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string alignStyle
        {
            get { return (string)this["alignStyle"]; }
            set { this["alignStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string alignLayer
        {
            get { return (string)this["alignLayer"]; }
            set { this["alignLayer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileSurfaceLabel
        {
            get { return (string)this["profileSurfaceLabel"]; }
            set { this["profileSurfaceLabel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileSurfaceStyle
        {
            get { return (string)this["profileSurfaceStyle"]; }
            set { this["profileSurfaceStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileSurfaceLayer
        {
            get { return (string)this["profileSurfaceLayer"]; }
            set { this["profileSurfaceLayer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileViewStyle
        {
            get { return (string)this["profileViewStyle"]; }
            set { this["profileViewStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileViewBand
        {
            get { return (string)this["profileViewBand"]; }
            set { this["profileViewBand"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileRasanteLabel
        {
            get { return (string)this["profileRasanteLabel"]; }
            set { this["profileRasanteLabel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileRasanteStyle
        {
            get { return (string)this["profileRasanteStyle"]; }
            set { this["profileRasanteStyle"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string profileRasanteLayer
        {
            get { return (string)this["profileRasanteLayer"]; }
            set { this["profileRasanteLayer"] = value; }
        }
    }
}
