// The processor's part, and no more: loads the four SIMPL+ modules with their parameters, drives
// their inputs from lines of text and prints each output as its module sets it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Crestron.Logos.SplusObjects;

namespace Example
{
    public class Processor
    {
        /// <summary>
        /// Signals and parameters are looked up as instance fields, public or not, so both Signal
        /// and the output scan in Load also find private fields.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Each kind of module, with its parameters in the order a load line gives them.</summary>
        private static readonly Dictionary<string, Tuple<Type, string[]>> Kinds = new Dictionary<string, Tuple<Type, string[]>>
        {
            { "hub", Tuple.Create(typeof(UserModule_RAKO_HUB__ZENVATIX__V1_00.UserModuleClass_RAKO_HUB__ZENVATIX__V1_00), new[] { "UNIQUEID", "HUBADDRESS", "LICENCEKEY" }) },
            { "room", Tuple.Create(typeof(UserModule_RAKO_ROOM__ZENVATIX__V1_00.UserModuleClass_RAKO_ROOM__ZENVATIX__V1_00), new[] { "PARENTHUBID", "ROOMNUMBER" }) },
            { "channel", Tuple.Create(typeof(UserModule_RAKO_CHANNEL__ZENVATIX__V1_00.UserModuleClass_RAKO_CHANNEL__ZENVATIX__V1_00), new[] { "PARENTHUBID", "ROOMNUMBER", "CHANNELNUMBER" }) },
            { "keypad", Tuple.Create(typeof(UserModule_RAKO_VIRTUAL_KEYPAD__ZENVATIX__V1_00.UserModuleClass_RAKO_VIRTUAL_KEYPAD__ZENVATIX__V1_00), new[] { "PARENTHUBID", "ROOMNUMBER" }) },
        };

        /// <summary>
        /// Loaded modules by instance name. Lookups use the default case-sensitive comparer, and
        /// the Kinds keys are case-sensitive too, so "HUB h1 ..." is not a load line: it is looked
        /// up as a module named HUB.
        /// </summary>
        private readonly Dictionary<string, SplusObject> _modules = new Dictionary<string, SplusObject>();
        /// <summary>
        /// Receives one "NAME SIGNAL=VALUE" line per output change, on whatever thread sets the
        /// output.
        /// </summary>
        private readonly Action<string> _output;

        public Processor(Action<string> output)
        {
            _output = output;
        }

        public static void Main()
        {
            var processor = new Processor(Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A line that throws is reported on the error stream and reading goes on with the
                // next line, so one bad command does not end the run.
                try
                {
                    processor.Run(line);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Cannot run '{0}': {1}", line.Trim(), e.Message);
                }
            }
        }

        /// <summary>
        /// Runs one line: "KIND NAME PARAMETER..." loads a module; "NAME SIGNAL push|release" drives a
        /// digital input and "NAME SIGNAL VALUE" an analog one.
        /// </summary>
        public void Run(string line)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps.
            // For example, "  room r1  1 2 " gives four words, and a blank line gives none and is
            // ignored.
            var words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            Tuple<Type, string[]> kind;
            // The first word is tried as a kind before it is tried as a module name. A module
            // loaded as "hub hub 1 addr key" therefore can never be driven: "hub UP push" matches
            // the hub kind, has 3 words instead of 5, and Load throws.
            if (Kinds.TryGetValue(words[0], out kind))
            {
                Load(kind, words);
                return;
            }
            if (words.Length != 3) throw new ArgumentException("expected NAME SIGNAL VALUE");
            SplusObject module;
            if (!_modules.TryGetValue(words[0], out module)) throw new ArgumentException("no module named " + words[0]);
            var signal = Signal(module, words[1]);
            // A digital input takes only push or release; any other word falls through to the
            // final throw. An analog input takes any word and parses it, so "push" gives a
            // FormatException and 70000 an OverflowException. Outputs and parameters always reach
            // the final throw.
            if (signal is DigitalInput && words[2] == "push") ((DigitalInput) signal).Push();
            else if (signal is DigitalInput && words[2] == "release") ((DigitalInput) signal).Release();
            else if (signal is AnalogInput) ((AnalogInput) signal).SetValue(ushort.Parse(words[2]));
            else throw new ArgumentException(words[1] + " is not an input that takes " + words[2]);
        }

        /// <summary>Starts a module as the processor does: signals, parameters, SIMPL# objects, then main.</summary>
        private void Load(Tuple<Type, string[]> kind, string[] words)
        {
            // The word count is the kind word, the name and one word per parameter. For example,
            // channel has three parameters, so "channel c1 1 2 3" needs 5 words.
            if (words.Length != kind.Item2.Length + 2) throw new ArgumentException("expected " + words[0] + " NAME " + string.Join(" ", kind.Item2));
            // The duplicate check comes before any instance is created, so a refused line leaves
            // nothing behind.
            if (_modules.ContainsKey(words[1])) throw new ArgumentException(words[1] + " is loaded already");
            var module = (SplusObject) Activator.CreateInstance(kind.Item1, words[1], words[1], CrestronStringEncoding.eEncodingASCII);
            // This must run before the parameter loop reads any field. A parameter field that is
            // still null fails both type tests, is cast to a null StringParameter, and setting
            // Value then throws NullReferenceException.
            module.LogosSplusInitialize();
            for (int i = 0; i < kind.Item2.Length; i++)
            {
                var parameter = Signal(module, kind.Item2[i]);
                // Any parameter that is not a UShortParameter is cast to StringParameter, so a
                // field of another type throws InvalidCastException. A non-numeric word for a
                // UShortParameter makes ushort.Parse throw.
                if (parameter is UShortParameter) ((UShortParameter) parameter).Value = ushort.Parse(words[i + 2]);
                else ((StringParameter) parameter).Value = words[i + 2];
            }
            // Handlers are attached before FunctionMain, so values the module sets while main runs
            // are printed too. Only fields holding a DigitalOutput or an AnalogOutput pass the
            // as-cast.
            foreach (var field in module.GetType().GetFields(Fields))
            {
                var output = field.GetValue(module) as SplusOutput;
                if (output == null) continue;
                // Field names carry "#" as "__POUND__". For example, field LEVEL__POUND__ on
                // module k1 prints as "k1 LEVEL#=200". The prefix is built once and captured by
                // the handler.
                var text = words[1] + " " + field.Name.Replace("__POUND__", "#") + "=";
                output.Changed += value => _output(text + value);
            }
            // The module is registered before SIMPL# initialisation and main run. If either of
            // them throws, the name stays taken and its inputs can still be driven.
            _modules.Add(words[1], module);
            module.LogosSimplSharpInitialize();
            module.FunctionMain(null);
        }

        /// <summary>A module's signal or parameter, by the name the module gives it.</summary>
        private static object Signal(SplusObject module, string name)
        {
            // This is the reverse of the name mapping in Load: "LEVEL#" looks up field
            // LEVEL__POUND__. The lookup is case-sensitive, and a name with no field gives an
            // ArgumentException naming the instance.
            var field = module.GetType().GetField(name.Replace("#", "__POUND__"), Fields);
            if (field == null) throw new ArgumentException(module.InstanceName + " has no signal " + name);
            return field.GetValue(module);
        }
    }
}
