/*
 * Bridges the Unity player and the hosting page's JavaScript for Kongregate login and purchases.
 * After the page's API loads, it calls OnKongregateAPILoaded through SendMessage with the user
 * info, which marks the component as running on Kongregate, raises LoggedIn and injects JS helper
 * functions into the page. PurchaseItem stores one pair of callbacks and calls the injected
 * purchaseItem. The page answers by sending OnPurchaseSuccess or OnPurchaseError to the object
 * named KongregateLoader, and those methods fire the stored callbacks. Until the API has loaded,
 * CallJSFunction does nothing, so a purchase started before then gets no reply at all.
 */
namespace UnityLibrary.Social.Kongregate
{
    using UnityLibrary.Additions;
    using System;
    using System.Text;
    using UnityEngine;

public sealed class KongregateLoader : MonoBehaviour 
    {
        /// <summary>
        /// Starts with an empty handler, so the event is never null when it is raised.
        /// </summary>
        public event Action<LoginData> LoggedIn = (a) => { };

        public struct LoginData
        {
            public string UserId;
            public string Username;
            public string GameAccessToken;
        }

        /// <summary>
        /// Only one pending purchase is tracked; calling PurchaseItem again before the page answers
        /// replaces these, and the earlier request's reply then reaches the newer callbacks.
        /// </summary>
        private Action onPurchaseSuccess = () => { };
        private Action<KongregateErrorResult> onPurchaseError = (a) => { };

        /// <summary>
        /// Set only in OnKongregateAPILoaded; CallJSFunction checks it before evaluating any
        /// script.
        /// </summary>
        private bool isKongregate = false;

        public void PurchaseItem(string item, Action onSuccess, Action<KongregateErrorResult> onError)
        {
            this.onPurchaseSuccess = onSuccess;
            this.onPurchaseError = onError;

            Debug.Log("Attempting purchase of " + item);
            // The item id goes inside a single-quoted JS literal, so it is escaped first; the null
            // callback means the script's return value is not sent back.
            CallJSFunction(string.Format("purchaseItem('{0}')", EscapeJsString(item)), null);
        }

        /// <summary>
        /// Escapes text for a JS string literal by copying it character by character; null or empty
        /// input gives an empty string, and "a'b" becomes a\'b.
        /// </summary>
        private static string EscapeJsString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '\'': builder.Append("\\'"); break;
                    case '"': builder.Append("\\\""); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                        {
                            builder.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Called by name from the injected onPurchaseResult through SendMessage, so renaming it
        /// breaks purchase replies.
        /// </summary>
        private void OnPurchaseSuccess()
        {
            EventSender.SendEvent(onPurchaseSuccess);
        }

        private void OnPurchaseError()
        {
            // The page sends no details with a failure, so the reason is always this fixed text.
            EventSender.SendEvent(onPurchaseError, new KongregateErrorResult(string.Format("KongregateLoader: failed purchase")));
        }
        
        /// <summary>
        /// Target of the injected Log and SendUnityMessage logging, which send page-side messages
        /// here by this method name.
        /// </summary>
        public void LogMessage(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// With a callback name, the call is wrapped so its result is turned into a string with
        /// String() and sent to that method on the KongregateLoader object; off Kongregate, nothing
        /// is evaluated.
        /// </summary>
        public void CallJSFunction(string functionCall, string callback)
        {
            if (isKongregate)
            {
                if (string.IsNullOrEmpty(callback))
                {
                    Application.ExternalEval(functionCall);
                }
                else
                {
                    Application.ExternalEval
                    (
                        string.Format
                        (@"
					var value = {0};
					SendUnityMessage('{1}', String(value));
				", functionCall, callback)
                    );
                }
            }
        }

        /// <summary>
        /// Expects the user info as id|username|token with at least three fields; "5|bob|xyz" gives
        /// UserId 5, Username bob and GameAccessToken xyz.
        /// </summary>
        private void OnKongregateAPILoaded(string userInfoString)
        {
            isKongregate = true;

            // "|"[0] is the single char '|', which the char overload of Split needs.
            string[] userInfoSplit = userInfoString.Split("|"[0]);
            LoginData data;
            data.UserId = userInfoSplit[0];
            data.Username = userInfoSplit[1];
            data.GameAccessToken = userInfoSplit[2];

            EventSender.SendEvent(LoggedIn, data);

            // Defines the page-side helpers; SendUnityMessage always targets the object named
            // KongregateLoader, and onPurchaseResult maps result.success to OnPurchaseSuccess or
            // OnPurchaseError.
            Application.ExternalEval(@"
			// Extern the JS Kongregate API

			function purchaseItem(item)
			{
				kongregate.mtx.purchaseItems([item], onPurchaseResult);
				SendUnityMessage('LogMessage', 'purchase sent....');				
			}

			function onPurchaseResult(result)
			{
				if (result.success)
				{
					SendUnityMessage('LogMessage', 'purchase complete...');
                    SendUnityMessage('OnPurchaseSuccess');
				}
                else
                {
					SendUnityMessage('LogMessage', 'purchase error...');
                    SendUnityMessage('OnPurchaseError');
                }
			}

			// Utility function to send data back to Unity
			function SendUnityMessage(functionName, message)
			{
				Log('Calling to: ' + functionName);
				var unity = kongregateUnitySupport.getUnityObject();
				unity.SendMessage('KongregateLoader', functionName, message);
			}

			function Log(message)
			{
				var unity = kongregateUnitySupport.getUnityObject();
				unity.SendMessage('KongregateLoader', 'LogMessage', message);
			}
		");
        }
    }
}
