using System;
using System.Collections;

namespace Dranefen.General.Controls
{
    /// <summary>
    /// Represents the state of various controls within a dialog box.
    /// </summary>
    [Serializable]
    public sealed class DialogState : IEnumerable
    {
        /// <summary>
        /// Hashtable keys are unique, so adding a control name twice throws.
        /// </summary>
        private Hashtable m_State = new Hashtable();

        public DialogState()
        {
        }

        /// <summary>
        /// Adds a control's state. Control names cannot contain an equal sign.
        /// </summary>
        /// <exception cref="Exception">Control name contains an equal sign.</exception>
        public void AddControlState(string controlName, string state)
        {
            // The '=' character separates name from value in the state strings, so a name
            // containing it would split wrongly when read back.
            if (controlName.Contains("="))
                throw new Exception("The name of a control cannot contain the '=' character");

            m_State.Add(controlName, state);
        }

        /// <summary>
        /// Retrieves the state of a control, or the default value if the control name does not exist
        /// </summary>
        public string GetControlState(string controlName, string defaultValue)
        {
            try
            {
                // Returns null rather than the default when the stored value is not a string.
                if (m_State.ContainsKey(controlName))
                    return m_State[controlName] as string;
                else
                    return defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Converts a the dialog state to an array of "name=value" formatted state strings.
        /// </summary>
        /// <param name="state">The initial <see cref="DialogState"/> instance containing the control states.</param>
        /// <returns>An array of state configuration strings, if the state was valid; otherwise, an empty array.</returns>
        public static string[] ToStateString(DialogState state)
        {
            // Valid state?
            if (state == null)
                return new string[0];

            IDictionaryEnumerator enumerator;

            // Allocate string array
            string[] stateStrings = new string[state.TotalItems];

            // Create a name - value pair enumerator
            enumerator = (state.GetEnumerator()) as IDictionaryEnumerator;

            // Reset enumerator
            enumerator.Reset();

            // Loop the enumerator and process the name/value pairs
            for (int i = 0; enumerator.MoveNext(); i++)
            {
                // For example, a name of "Size" with a value of "10" becomes "Size=10". The order
                // of the results follows the hashtable and is not fixed.
                stateStrings[i] = string.Format(@"{0}={1}", enumerator.Key as string, enumerator.Value as string);
            }

            return stateStrings;
        }

        /// <summary>
        /// Converts an array of "name=value" formatted state strings to an <see cref="DialogState"/>.
        /// </summary>
        /// <param name="stateStrings">An array of state configuration values.</param>
        /// <returns>A <see cref="DialogState"/> object containing the states contained in the array of state configuration strings.</returns>
        /// <remarks>
        /// State strings must be formatted as "name=value". Only the first equal sign is processed, so state values can 
        /// contain an equal sign. The return value is <c>null</c> (<c>Nothing</c>) in the case where the 
        /// <paramref name="stateStrings"/> parameter is <c>null</c> (<c>Nothing</c>) or an empty array.
        /// </remarks>
        public static DialogState FromStateString(string[] stateStrings)
        {
            // Valid state strings
            if (stateStrings == null || stateStrings.Length == 0)
                return null;

            DialogState state = new DialogState();

            for (int x = 0; x < stateStrings.Length; x++)
            {
                // Split the state string along the first equal sign, in the event the state string contains equal signs
                string[] nameAndState = stateStrings[x].Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);

                if (nameAndState == null)
                    continue;

                // Lines without an '=' are dropped without an error. A name that repeats an
                // earlier one makes AddControlState throw.
                if (nameAndState.Length == 2)
                {
                    // Add control state
                    state.AddControlState(nameAndState[0], nameAndState[1]);
                }
            }

            return state;
        }

        /// <summary>
        /// Retrieves an enumeration object used to enumerate all control states,
        /// using name-value pairs.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_State.GetEnumerator();
        }

        /// <summary>
        /// Represents the total numbers of items (stored state strings) available to the state.
        /// </summary>
        public int TotalItems => m_State.Count;
    }
}
