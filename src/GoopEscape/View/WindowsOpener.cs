/*
 * Registers as a service under its own runtime type and carries one flag that says whether the
 * multiplayer window should open.
 */
using System;

namespace GoopEscape.View {
    using UnityLibrary.Services;
    public class WindowsOpener : IService {
        public bool IsNeedOpenMultiplayerWindow = false;
        #region IService implementation
        public Type ServiceType {
            get { 
                return this.GetType(); 
            }
        }
        #endregion
    }
}
