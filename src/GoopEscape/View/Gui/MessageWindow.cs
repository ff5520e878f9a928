/*
 * Shows a message text and an OK label taken from MessageWindowData. When the window is hidden, it
 * calls the data's onClose callback.
 */
namespace GoopEscape.View.Gui
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.Extensions;
    using UnityLibrary.View;

    public sealed class MessageWindow : BaseTargetViewer<MessageWindow.MessageWindowData>
    {
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Text okText;

        protected override void Awake()
        {
            base.Awake();
           // Only messageText is checked here, and a missing reference is logged as an error.
           this.Check("messageText", messageText != null, LogType.Error);
        }

        #region methods

        public override void Show(MessageWindowData target)
        {
            base.Show(target);

            if (Target == null)
            {
                return;
            }

            messageText.SetText(Target.message);
            okText.SetText(Target.okButtonText);
        }

        /// <summary>
        /// onClose is called after base.Hide, so a window that onClose shows stays shown.
        /// </summary>
        public override void Hide()
        {
            // Target is read before base.Hide, so the callback still runs even if hiding changes
            // Target.
            var target = Target;
            base.Hide();

            if (target != null)
            {
                target.onClose.SendEvent();
            }
        }

        #endregion

        #region Nested Types

        public sealed class MessageWindowData
        {
            public readonly string message = string.Empty;
            public readonly string okButtonText = "Ok";
            /// <summary>
            /// The default is an empty action, so Hide has something to call when the constructor
            /// without a callback is used.
            /// </summary>
            public readonly Action onClose = () => { };

            public MessageWindowData(string message, string okButtonText = "Ok")
            {
                this.message = message;
                this.okButtonText = okButtonText;
            }

            /// <summary>
            /// This constructor chains to the other one for the message and the label, then
            /// replaces the default callback with the one passed in.
            /// </summary>
            public MessageWindowData(string message, Action onClose, string okButtonText = "Ok") : this(message, okButtonText)
            {
                this.onClose = onClose;
            }
        }
        #endregion
    }
}
