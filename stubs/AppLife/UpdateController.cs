// Stands in for the AppLife Update controller and its update server: it contacts nothing and finds no update.
using System;
using System.ComponentModel;

namespace Kjs.AppLife.Update.Controller
{
    public enum UpdateElevationType { None = 0, RequireAdminRights = 1 }

    public class UpdateController : Component
    {
        public Guid ApplicationId;
        public string UpdateLocation = "";
        public string PublicKeyToken = "";
        public Version Version = new Version(1, 0, 0, 0);
        public bool AutoDetectProxy;
        public bool AutoCopyCommandLine;
        public UpdateElevationType ElevationType;
#pragma warning disable CS0067 // raised when an update being applied needs the program to close; none is applied here
        public event CancelEventHandler ShutdownRequested;
#pragma warning restore CS0067

        public UpdateController()
        {
        }

        public UpdateController(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Asks the update server at UpdateLocation for a version newer than Version: there is no server, so there is none.</summary>
        public bool CheckForUpdate()
        {
            return false;
        }
    }
}
