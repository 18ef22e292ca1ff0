using System;

namespace Norvetor.Common.Device.UpdateInformation
{
    /// <summary>
    /// Update information attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UpdateInformationAttribute : Attribute
    {
        /// <summary>
        /// Returns the update information for the defined device type
        /// </summary>
        public AbstractDeviceUpdateInformation Information
        {
            get;
            private set;
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="className">name of the update info class</param>
        public UpdateInformationAttribute(string className)
        {
            // The name is resolved in this attribute's namespace. Without an assembly name,
            // Type.GetType searches only the calling assembly and the core library.
            Type type = Type.GetType(this.GetThisNamespace() + "." + className);

            // An unknown name leaves Information null instead of throwing.
            if (type != null)
            {
                // The named class needs a public parameterless constructor.
                this.Information = (AbstractDeviceUpdateInformation)Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// Private method for returning the namespace of 
        /// the current attribute class
        /// </summary>
        /// <returns>namespace as string</returns>
        private string GetThisNamespace()
        {
            return this.GetType().Namespace;
        }
    }
}
