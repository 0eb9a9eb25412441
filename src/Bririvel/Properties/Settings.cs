namespace Bririvel.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono writes a setting that was never read as an empty value, which can't be read back,
        /// so every setting is read before saving.
        /// </summary>
        public override void Save()
        {
            foreach (System.Configuration.SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
