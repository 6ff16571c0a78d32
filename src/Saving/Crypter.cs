using System;

namespace Saving
{
    /// This script is here to abstract the encoding of the save files from the rest. 
    public class Crypter
    {
        /// <summary>
        /// Returns the text unchanged, so save files are written as plain text.
        /// </summary>
        public string StringToCypher(String str){
            UnityEngine.Debug.Log("ENCODING OF SAVE NOT IMPLEMENTED"); 
			return str;
		}
    }
}
