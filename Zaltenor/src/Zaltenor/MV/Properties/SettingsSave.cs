using System.Configuration;

namespace Zaltenor.MV.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Saves every setting. Mono's settings provider writes a value never assigned (still its
        /// default) as empty text, which reads back as "" for a string: each value is assigned
        /// before saving, so its text is written.
        /// </summary>
        public override void Save() {
            foreach (SettingsProperty property in this.Properties) {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
