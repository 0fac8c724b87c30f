using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts as a fresh app: a fresh engine, the game's static state as at launch, and its own
    /// empty data folder. Each test does the host's part itself.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "petgame-test-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineHost.Echo = false;
            EngineHost.Start(DataFolder);
            ResetStatics(typeof(JalmeDex.AppMain).Assembly, typeof(LeanTween).Assembly);
        }

        static Dictionary<FieldInfo, object> launchValues;

        /// <summary>Static fields back to their values at launch (taken before the first test ran), as a new process
        /// would have them; collections come back as fresh copies of their launch contents.</summary>
        static void ResetStatics(params Assembly[] assemblies)
        {
            bool first = launchValues == null;
            if (first)
            {
                launchValues = new Dictionary<FieldInfo, object>();
                foreach (Type type in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters))
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly && !field.Name.Contains('<'))
                        {
                            launchValues[field] = Copy(field.GetValue(null));
                        }
                    }
                }
            }
            foreach (var pair in launchValues)
            {
                pair.Key.SetValue(null, Copy(pair.Value));
            }
        }

        static object Copy(object value)
        {
            if (value is IList list && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(item);
                }
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = e.Value;
                }
                return copy;
            }
            return value;
        }

        public void Dispose()
        {
            EngineHost.Start(DataFolder);
            Directory.Delete(DataFolder, true);
        }
    }
}
