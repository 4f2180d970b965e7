// Stand-in for Unity Test Tools' UnityTest.TestResult (only named by the vendored ITestRunnerCallback).
namespace UnityTest
{
	public class TestResult { }
}
