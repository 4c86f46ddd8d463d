/*
 * Tests GSsCompiler: methods are registered with AddMethod, compiled together by Compile, and run
 * by name through Execute. One test covers a clean compile, results of several types, the ref
 * overload reporting a thrown exception through its result, and a method added after compiling.
 * The other covers a compile error, whose text both Compile and Execute report.
 */
using Telvovio.Support.DocumentEngine;
using Xunit;

public class CompilerTests
{
    /// <summary>
    /// Wraps the parameters in a GParametersSet; called with none, it gives the empty set for a
    /// method without parameters.
    /// </summary>
    private static GParametersSet Params(params GParameter[] parameters)
    {
        GParametersSet oSet = new GParametersSet();
        oSet.AddRange(parameters);
        return oSet;
    }

    [Fact]
    public void CompilesAndExecutesMethods()
    {
        GSsCompiler oCompiler = new GSsCompiler();
        oCompiler.AddMethod("Add", Params(new GParameter("a", GSsCompiler.GParamType.Int32, false), new GParameter("b", GSsCompiler.GParamType.Int32, false)), "return a + b;");
        // The String GParameter with an empty name gives Join its return type, and parts is passed
        // below as one string array, so "a" and "b" joined with "-" give "a-b".
        oCompiler.AddMethod("Join", Params(new GParameter("parts", GSsCompiler.GParamType.String, true)), "return string.Join(\"-\", parts);", new GParameter("", GSsCompiler.GParamType.String, false));
        oCompiler.AddMethod("Number", Params(new GParameter("s", GSsCompiler.GParamType.String, false)), "return int.Parse(s);");
        string sResult = null;
        Assert.True(oCompiler.Compile(ref sResult));
        Assert.Equal("", sResult);
        Assert.Equal(5, oCompiler.Execute("Add", new object[] { 2, 3 }));
        Assert.Equal("a-b", oCompiler.Execute("Join", new object[] { new[] { "a", "b" } }));
        object oResult = null;
        Assert.True(oCompiler.Execute("Number", new[] { "42" }, ref oResult));
        Assert.Equal(42, oResult);
        // int.Parse("x") throws a FormatException inside the method; this overload returns false
        // and stores the exception itself in oResult.
        Assert.False(oCompiler.Execute("Number", new[] { "x" }, ref oResult));
        Assert.IsType<System.FormatException>(oResult);
        // a method added after compiling is compiled in on its first call
        oCompiler.AddMethod("Twice", Params(new GParameter("a", GSsCompiler.GParamType.Int32, false)), "return a * 2;");
        Assert.Equal(8, oCompiler.Execute("Twice", new object[] { 4 }));
    }

    [Fact]
    public void CompileErrorIsReportedWithItsLine()
    {
        GSsCompiler oCompiler = new GSsCompiler();
        oCompiler.AddMethod("Bad", Params(), "return y;");
        string sResult = null;
        Assert.False(oCompiler.Compile(ref sResult));
        // 8 matches the one-based column of y, the undefined name in "return y;", and the source
        // line is quoted in parentheses.
        Assert.Contains("[chyba na pozici :8]", sResult);
        Assert.Contains("(return y;)", sResult);
        // Execute compiles again and hands the same errors back as an exception
        Assert.Equal(sResult, ((System.Exception)oCompiler.Execute("Bad", new object[0])).Message);
        object oResult = null;
        Assert.False(oCompiler.Execute("Bad", new string[0], ref oResult));
    }
}
