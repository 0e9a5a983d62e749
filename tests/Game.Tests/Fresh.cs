using System;
using System.Reflection;

namespace Game.Tests
{
    // Runs a static test body in an AppDomain of its own: the game's static state starts anew there,
    // as it does on each start of the program.
    public static class Fresh
    {
        public static void Run(Action body)
        {
            AppDomain domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("type", body.Method.DeclaringType.AssemblyQualifiedName);
                domain.SetData("method", body.Method.Name);
                domain.DoCallBack(Inside);
                string error = (string)domain.GetData("error");
                if (error != null) throw new Exception(error);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void Inside()
        {
            AppDomain here = AppDomain.CurrentDomain;
            try
            {
                Type.GetType((string)here.GetData("type")).GetMethod((string)here.GetData("method"), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                here.SetData("error", e.InnerException.ToString());
            }
        }
    }
}
