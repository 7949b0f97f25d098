using System;

namespace DorsaNia
{
    /// <summary>
    /// Command line options
    /// </summary>
    enum DorsaNiaOption
    {
        /// <summary>
        /// Run DorsaNia as a service.
        /// </summary>
        Service,

        /// <summary>
        /// Installs DorsaNia as a service.
        /// </summary>
        Install,

        /// <summary>
        /// Remove DorsaNia service.
        /// </summary>
        Remove,

        /// <summary>
        /// Runs in console mode.
        /// </summary>
        Console,

        /// <summary>
        /// Displays help message.
        /// </summary>
        Help,

        /// <summary>
        /// Sets the name of the service.
        /// </summary>
        Name,

        /// <summary>
        /// DorsaNia Login Info.
        /// </summary>
        Account,

        /// <summary>
        /// DorsaNia login user name.
        /// </summary>
        Username,

        /// <summary>
        /// DorsaNia login user password.
        /// </summary>
        Password,

        /// <summary>
        /// Sets the install type of the service.
        /// </summary>
        StartMode,

        /// <summary>
        /// Display name.
        /// </summary>
        Display,

        /// <summary>
        /// Description of the service.
        /// </summary>
        Comment,

        /// <summary>
        /// Other services wichc DorsaNia depends.
        /// </summary>
        Dependencies,
    }
}
