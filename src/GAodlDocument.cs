/*
 * Holds a path separator constant and exposes load, save, dispose and path lookup members; loading
 * calls Dispose first, and GetValue returns null for every path.
 */
using System;
using Telvovio.Security.Service;
using Telvovio.General;
namespace Telvovio.Support.DocumentEngine {
	public class GAodlDocument : IGObject, IDisposable {
		#region Members
		private const char C_PATHSEPARATOR = '/';
		#endregion

		public GAodlDocument()
			: base() {
		}

		public void LoadFromFile(string filename) {
            Dispose();
		}

		public void SaveToFile(string filename) {
		}
		
		/// <summary>
		///		Disposes all resources.
		/// </summary>
		public void Dispose() {
		}
		
		public object GetValue(string path) {
			return null;
		}
	}
}
