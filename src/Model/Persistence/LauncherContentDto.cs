using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The Launcher content data object.
    /// </summary>
    [DataContract(IsReference = true, Name = "LauncherContent")]
    [KnownType(typeof(LauncherRootDto))]
    [KnownType(typeof(LauncherPageDto))]
    [KnownType(typeof(LauncherSubpageDto))]
    [KnownType(typeof(LauncherCategoryDto))]
    [KnownType(typeof(LauncherLeafDto))]
    internal abstract class LauncherContentDto
    {
        #region Properties
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [DataMember(Order = 0, EmitDefaultValue = false)]
        public Guid Identifier { get; set; }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        [DataMember(Order = 1, EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [user created].
        /// </summary>
        /// <value><c>true</c> if [user created]; otherwise, <c>false</c>.</value>
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public bool UserCreated { get; set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public List<LauncherContentDto> Children { get; set; }
        #endregion Properties
    }
}
