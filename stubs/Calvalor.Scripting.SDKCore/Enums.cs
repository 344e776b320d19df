// Stand-in for the SDK core's enums and the base class of the plug-in's script enum classes.
namespace Calvalor.Scripting.SDKCore.Enums
{
    public enum SDKInitializationType { None, BeforeExecution, Runtime }

    public enum SDKAvailability { Public }

    public abstract class EnumIntBase
    {
        protected EnumIntBase(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }

        public string name { get; }
    }
}
