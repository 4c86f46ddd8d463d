/*
 * Assembles one class, GDynamicClass, from method bodies supplied at run time, compiles it in
 * memory with CSharpCodeProvider and calls its static methods by name through reflection. Each
 * AddMethod appends source and clears m_oAssembly, so the next Execute recompiles the whole
 * accumulated source before invoking. Failures come back as Exception objects, which the boolean
 * Execute overload turns into false.
 */
using System;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Permissions;
using Telvovio.General;
namespace Telvovio.Support.DocumentEngine {
	/// <summary>
	/// Summary description for GSsCompiler.
	/// </summary>
	public class GSsCompiler {
		public enum GParamType {
			String,
			Boolean,
			Byte,
			Char,
			DateTime,
			Decimal,
			Double,
			Guid,
			Int16,
			Int32,
			Int64,
			IntPtr,
			SByte,
			Single,
			TimeSpan,
			UInt16,
			UInt32,
			UInt64,
			UIntPtr,
			Void
		};
		#region Members
		private const string C_EOL = "\r\n";
		private const string C_CLASSNAME = "GDynamicClass";

		private string m_sClassSource = "";
		private System.Reflection.Assembly m_oAssembly = null;
		private object m_oClassinstance = null;
		private Type m_oClasstype = null;

		private Dictionary<int, string> m_oMethodNames = new Dictionary<int, string>();
		
		/// <summary>
		/// Every generated source starts with this header: the using lines, SecurityAction.Deny
		/// permission attributes on the class, and the opening of the class, whose name must equal
		/// C_CLASSNAME so CreateInstance and GetType can find it.
		/// </summary>
		private const string C_SRC_PREFIX = "using System; \r\n" +
			"using System.Security.Permissions;\r\n\r\n" +	
			"[EnvironmentPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[FileDialogPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[FileIOPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[GacIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[HostProtectionAttribute(SecurityAction.Deny)]\r\n" +
			"[IsolatedStorageFilePermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[KeyContainerPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[PermissionSetAttribute(SecurityAction.Deny)]\r\n" +
			"[PrincipalPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[PublisherIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[ReflectionPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[RegistryPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[SecurityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[SiteIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[StrongNameIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[UIPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[UrlIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"[ZoneIdentityPermissionAttribute(SecurityAction.Deny)]\r\n" +
			"public class GDynamicClass {\r\n";
		private const string C_SRC_SUFIX = "}\r\n";
		#endregion

		/// <summary>
		/// Default CTOR
		/// </summary>
		public GSsCompiler() {
			
		}

		public bool Compile(ref string sResult) {
			sResult = "";
			
			// The closing brace goes only on a local copy, so m_sClassSource stays open for
			// further AddMethod calls.
			string sClassSource = m_sClassSource + C_SRC_SUFIX;

			CSharpCodeProvider provider = new CSharpCodeProvider();
			CompilerParameters parameters = new CompilerParameters();

			parameters.GenerateInMemory = true;
			
			CompilerResults results = 
				provider.CompileAssemblyFromSource(parameters, sClassSource);
			if (results == null) {
				sResult = "Compilation error !";
				return false;
			}

			if (results.Errors.HasErrors) {
				string[] klines = sClassSource.Split( new string[] {C_EOL} , StringSplitOptions.None);
				for (int x = 0; x<results.Errors.Count; x++) {
					if (results.Errors[x].IsWarning) { continue; }
					sResult += "[chyba na pozici :" + results.Errors[x].Column.ToString() + "] " + 
						results.Errors[x].ErrorText + C_EOL;
					if (results.Errors[x].Line > 0) {
						sResult += ("        (" + klines[results.Errors[x].Line -1] +  ")" + C_EOL);
					}
				}
				return false;
			}

			m_oAssembly = results.CompiledAssembly;
			m_oClassinstance = m_oAssembly.CreateInstance(C_CLASSNAME);
			m_oClasstype = results.CompiledAssembly.GetType(C_CLASSNAME);
			return true;
		}

		public bool IsCompiled {
			get {
				return ((m_oAssembly != null) && (m_oClassinstance != null) &&
					(m_oClasstype != null));
			}
		}

		public void AddMethod(string name, GParametersSet parameters, string sourcecode) {
			string sparams = parameters.GenerateParamsString();
			//New method
			if (m_sClassSource == "") {
				m_sClassSource = C_SRC_PREFIX;
			}

			// The parameter string sits between the name and the body, so it must supply the whole
			// parenthesised parameter list for the source to compile.
			m_sClassSource += "public static object " + name + C_EOL;
			m_sClassSource += sparams + C_EOL;
			m_sClassSource += "{try{\r\n";
			m_sClassSource += (sourcecode + C_EOL);
			// The catch returns the exception as the method's object result, so a run-time failure
			// reaches Execute as a return value rather than as a throw.
			m_sClassSource += "} catch (Exception exception){return exception;}}\r\n"; 			

			m_oMethodNames.Add(m_oMethodNames.Count, name);
			m_oAssembly = null;
		}

		public void AddMethod(string name, GParametersSet parameters, string sourcecode, GParameter returntype) {
			string sparams = parameters.GenerateParamsString();
			string returntypeparam = returntype.PrmType.ToString();
			if (returntype.IsArray) {
				returntypeparam += ("[]");
			}
			
			//New method
			if (m_sClassSource == "") {
				m_sClassSource = C_SRC_PREFIX;
			}

			m_sClassSource += "public static " + returntypeparam + " " + name + C_EOL;
			m_sClassSource += sparams + C_EOL;
			m_sClassSource += "{try{\r\n";
			m_sClassSource += (sourcecode + C_EOL);
			// Here the exception is rethrown, so through MethodInfo.Invoke it escapes Execute
			// wrapped in a TargetInvocationException.
			m_sClassSource += "} catch (Exception exception){throw exception;}}\r\n";

			m_oMethodNames.Add(m_oMethodNames.Count, name);
			m_oAssembly = null;

		}


		/// <summary>
		/// v dynamickem assmbly tohoto prekladu vola exception handling metodu a tu spousti
		/// </summary>
		public object Execute(string name, object[] inparams) {
			string s = "";

			object returnobject = null;
			// With no methods added, nothing is compiled and the result is null.
			if (m_oMethodNames.Count > 0) {
				if (!IsCompiled) { 
					if (Compile(ref s)) {
						returnobject = m_oClasstype.GetMethod(name).Invoke(m_oClassinstance, inparams);
					}
					else {
						// A failed compile is reported as an Exception whose message holds the
						// collected error text.
						returnobject = new Exception(s);
					}
				}
				else { 
					returnobject = m_oClasstype.GetMethod(name).Invoke(m_oClassinstance, inparams);
				}
			}
			return returnobject;
  		}

		/// <summary>
		/// v dynamickem assmbly tohoto prekladu vola exception handling metodu a tu spousti
		/// </summary>
		/// <returns>true ok ,false exception </returns>
		public bool Execute(string name, string[] inparams, ref object resultobject) {
			
			// The string array serves as the object[] argument list, so every parameter receives a
			// string. Any Exception result, whether from compiling or from an untyped method's
			// catch, yields false.
			resultobject = Execute(name, inparams);
			if (resultobject is Exception) {
				return false;
			} 
			else {
				return true;
			}
		}
	}
}
