// Stand-in of the SIMPL+ runtime (Crestron.Logos.SplusObjects and Crestron.Logos.SplusLibrary),
// which no registry serves: the members the compiled modules call, and the host's side of their
// signals (set a parameter, push or release a digital input, set an analog input, see an output
// change), which the example host and the tests use. Handlers run on the caller's thread.
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII,
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    public class SignalEventArgs : EventArgs
    {
    }

    public delegate object InputChangeHandler(object eventInfo);

    public class InputChangeHandlerWrapper
    {
        public InputChangeHandlerWrapper(InputChangeHandler handler, bool runOnce)
        {
            Handler = handler;
        }

        public InputChangeHandler Handler { get; private set; }
    }

    public abstract class SplusObject
    {
        protected Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        protected Dictionary<uint, AnalogInput> m_AnalogInputList = new Dictionary<uint, AnalogInput>();
        protected Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        protected Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        protected Dictionary<uint, object> m_ParameterList = new Dictionary<uint, object>();

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
        {
            this.InstanceName = InstanceName;
        }

        public string InstanceName { get; private set; }

        public SplusStructureBase NVRAM { get; set; }

        public abstract object FunctionMain(object __obj__);

        public abstract void LogosSplusInitialize();

        public abstract void LogosSimplSharpInitialize();

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusFunctionMainStartCode() { return new SplusExecutionContext(); }

        protected void ObjectCatchHandler(Exception e)
        {
            ErrorLog.Error("{0}: {1}", InstanceName, e);
        }

        protected void ObjectFinallyHandler(SignalEventArgs args) { }

        protected void ObjectFinallyHandler() { }
    }

    public class DigitalInput
    {
        public DigitalInput(uint index, SplusObject owner) { }

        public List<InputChangeHandlerWrapper> OnDigitalPush { get; } = new List<InputChangeHandlerWrapper>();

        public List<InputChangeHandlerWrapper> OnDigitalRelease { get; } = new List<InputChangeHandlerWrapper>();

        /// <summary>Host side: the input goes high.</summary>
        public void Push() { Run(OnDigitalPush); }

        /// <summary>Host side: the input goes low.</summary>
        public void Release() { Run(OnDigitalRelease); }

        internal static void Run(List<InputChangeHandlerWrapper> handlers)
        {
            // Handlers run in turn on the caller's thread, and a push or release runs them even
            // when the input is already at that level. On a processor, SIMPL+ events run on
            // threads of their own and only on a change.
            foreach (var wrapper in handlers) wrapper.Handler(new SignalEventArgs());
        }
    }

    public class AnalogInput
    {
        public AnalogInput(uint index, SplusObject owner) { }

        public ushort UshortValue { get; private set; }

        public List<InputChangeHandlerWrapper> OnAnalogChange { get; } = new List<InputChangeHandlerWrapper>();

        /// <summary>Host side: the input takes a new value.</summary>
        public void SetValue(ushort value)
        {
            UshortValue = value;
            DigitalInput.Run(OnAnalogChange);
        }
    }

    /// <summary>An output the module sets; Changed lets the host see each value it is set to.</summary>
    public abstract class SplusOutput
    {
        private ushort _value;

        public event Action<ushort> Changed;

        public ushort Value
        {
            get { return _value; }
            set
            {
                _value = value;
                var changed = Changed;
                if (changed != null) changed(value);
            }
        }
    }

    public class DigitalOutput : SplusOutput
    {
        public DigitalOutput(uint index, SplusObject owner) { }
    }

    public class AnalogOutput : SplusOutput
    {
        public AnalogOutput(uint index, SplusObject owner) { }
    }

    public class UShortParameter
    {
        public UShortParameter(uint index, SplusObject owner) { }

        /// <summary>Given by the host before LogosSimplSharpInitialize.</summary>
        public ushort Value { get; set; }
    }

    public class StringParameter
    {
        public StringParameter(uint index, SplusObject owner) { }

        /// <summary>Given by the host before LogosSimplSharpInitialize.</summary>
        public string Value { get; set; }

        public SimplSharpString ToSimplSharpString() { return new SimplSharpString(Value); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int index, bool isNvram, bool isInternal) { }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner) { }

        public void PopulateCustomAttributeList(bool isRoot) { }
    }

    public class SocketInfo
    {
        public SocketInfo(int count, SplusObject owner) { }

        public bool ResolveHostName { get; set; }
    }
}

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value) { return value != 0; }

        public static int BoolToInt(bool value) { return value ? 1 : 0; }
    }
}
