using System.Configuration;

namespace WURFL.Aspnet.Extensions.Config {

    /// <summary>
    /// This class represents a collection of PatchConfigurationElement objects
    /// </summary>

    public class PatchesConfigElementCollection : ConfigurationElementCollection {

        /// <param name="index">Item index</param>
        /// <returns>PatchConfigurationElement element for the selected item</returns>

        public PatchConfigurationElement this[int index] {
            get {
                return (PatchConfigurationElement)BaseGet(index);
                }
            }

        /// <summary>
        /// Creates a new PatchConfigurationElement object
        /// </summary>
        /// <returns>new PatchConfigurationElement object</returns>
        protected override ConfigurationElement CreateNewElement() {
            // Every "patch" child is built as a PatchConfigurationElement, so its path attribute
            // is required.
            return new PatchConfigurationElement();
            }

        /// <summary>
        /// Gets the key (id or name) for the individual ConfigurationElement item
        /// </summary>
        /// <param name="element">the patch element</param>
        /// <returns>element key as object</returns>
        protected override object GetElementKey(ConfigurationElement element) {
            // The path is the key, so two patch entries with the same path cannot both be added;
            // the configuration system rejects the duplicate.
            return ((PatchConfigurationElement)element).Path;
            }

        /// <value>
        /// Collection item's container attribute name.
        /// </value>
        protected override string ElementName {
            get {
                // Child elements must be named "patch"; with AddItemName on the section property
                // this is the only accepted item name.
                return "patch";
                }
            }

        }
    }
