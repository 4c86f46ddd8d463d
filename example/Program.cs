/*
 * Loads the form named by the first argument, prints its ID, date and each item name with its last
 * value, then verifies its signature and prints the outcome.
 */
using System;
using Telvovio.Security.Service;

namespace Telvovio.Support.DocumentEngine.Example
{
    /// <summary>
    /// Opens the 602 form named on the command line, zipped or not, and prints what it holds.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // At least one argument is required; with none, args[0] throws
            // IndexOutOfRangeException before anything is printed.
            G602XmlForms oForm = new G602XmlForms(args[0]);
            Console.WriteLine("FormID: " + oForm.FormID);
            Console.WriteLine("FormDate: " + oForm.FormDate);
            foreach (string sName in oForm.ItemNames.Values)
            {
                Console.WriteLine(sName + " = " + oForm.GetLastValue(sName));
            }
            GCertificate oCertificate;
            GSecServiceCommon.XmlSignMethodEnum eMethod;
            bool bSigned = oForm.VerifySign(0, out oCertificate, out eMethod);
            // The certificate can come back null, so the subject is appended only when one is
            // returned.
            Console.WriteLine("VerifySign: " + bSigned + " " + eMethod + (oCertificate != null ? " " + oCertificate.Certificate.Subject : ""));
        }
    }
}
