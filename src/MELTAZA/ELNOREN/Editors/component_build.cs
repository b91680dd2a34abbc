using System;

using System.Windows.Forms;

using OBED;
using MELTAZA.ELNOREN.Data;




namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Method definition.
    /// </summary>
    public delegate void AssemblyChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Method definition.
    /// </summary>
    public delegate void PopulateComponentRow(object sender, PopulateComponentRowEventArgs e);

    /// <summary>
    /// Method definition.
    /// </summary>
    public delegate void ComponentActionEventHandler(object sender, ComponentActionEventArgs e);

    /// <summary>
    /// Method definition.
    /// </summary>
    public delegate void RefreshProgressEventHandler(object sender, RefreshProgressEventArgs e);



    /// <summary>
    /// Enum used to determine if connect point is provider or a consumer
    /// </summary>
    public enum ElectronicConnectionDirection
    {
        /// <summary>
        /// Unspecified is 0, which is also the value of a field of this type that was never set.
        /// </summary>
        Unspecified = 0,
        ElectronicProvider = 1,
        ElectronicConsumer = 2
    }


    /// <summary>
    /// Lists the reasons a component can be marked incompatible; None, with value 0, means no
    /// restriction applies.
    /// </summary>
    public enum IncompatibilityCause
    {
        /// <summary>
        /// As many components may all be allowed
        /// </summary>
        None = 0,

        /// <summary>
        /// A comparison is made, but due to compatibility issues, it is either not possible, or not recommended
        /// </summary>
        Electronic = 1,

        /// <summary>
        /// Due to some physical limitation (ie, length)
        /// </summary>
        Physical = 2,

        /// <summary>
        /// Due to a user preference
        /// </summary>
        UserFilter = 3,
        /// <summary>
        /// Where clearance is the determing factor of the error
        /// </summary>
        Clearance = 4,

        /// <summary>
        /// Due to a patient comfort issue
        /// </summary>
        /// <remarks>Type 2 error</remarks>
        Patient = 5,


        /// <summary>
        /// An issue caused by composite components missing statuses
        /// </summary>
        Incomplete = 6

    }


}
