/*
 * Collects trace lines in memory, each ending in CRLF, and exposes them through LocalString. Init
 * stores the trace type, clears earlier text and writes a start banner.
 */
namespace Telvovio.Support.DocumentEngine {
	/// <summary>
	/// Summary description for GTraceLog.
	/// </summary>
	public class GTraceLog {
		public enum TraceType {
			StdOutput,
			ToFile,
			NotDefined
		};
		private string m_sLocalString = "";
		private TraceType m_oTraceType = TraceType.NotDefined;

		/// <summary>
		/// Default CTOR
		/// </summary>
		public GTraceLog() {
		}
		
		/// <summary>
		/// Initalizuj s typem vystupu ...
		/// </summary>
		/// <param name="aTraceType"></param>
		public void Init(TraceType aTraceType) {
			m_oTraceType = aTraceType;
			m_sLocalString = "";
			TraceLn("xxxxxxxxxxxxxxxxxxxxxxxx TRACE START xxxxxxxxxxxxxxxxxxxxxxxx");
		}
		
		public void TraceLn(string sout) {
			// Text only accumulates until the next Init, growing with every call.
			m_sLocalString += (sout + "\r\n");
		}

		public string LocalString {get {return m_sLocalString;}}
	}
}
