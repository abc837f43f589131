/*
 * Starts the SDK test program by running SdkTest.Do as its whole work.
 */
namespace SDK360PayTest
{
    internal static class Program
    {
        private static void Main()
        {
            SdkTest.Do();
        }
    }
}
