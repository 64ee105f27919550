using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Railways.Tests
{
    // Each test starts as a fresh run of the game: engine, stand-in services, saves and the game's static state.
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Snapshot of every static field value, taken once at the first restart and restored
        /// before each later test.
        /// </summary>
        static List<(FieldInfo field, object value)> statics;

        /// <summary>
        /// A separate folder per test, so saves never carry over between tests.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "railways-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Engine.Reset();
            Directory.CreateDirectory(DataPath);
            Engine.DataPath = DataPath;
            RestartProcess();
        }

        // What a new process would have: the game's static fields back to their first values, stand-in services reset.
        protected static void RestartProcess()
        {
            // Open generic types cannot have their fields read. Constants cannot be set.
            statics ??= typeof(LevelManager).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral)
                .Select(f => (f, f.GetValue(null))).ToList();
            foreach (var (field, value) in statics)
            {
                // Readonly fields cannot be reassigned. Their collections, like all others, are
                // cleared in place instead.
                if (!field.IsInitOnly)
                    field.SetValue(null, value);
                // The snapshot holds the same collection instances, so clearing restarts each one
                // empty. Fixed-size lists such as arrays are left as they are.
                if (value is IDictionary d) d.Clear();
                else if (value is IList l && !l.IsFixedSize) l.Clear();
            }
            CloudOnce.Cloud.ResetState();
            Firebase.FirebaseApp.ResetState();
            Facebook.Unity.FB.ResetState();
            BaseTenjin.ResetState();
        }

        public void Dispose()
        {
            Engine.Reset();
            // A folder that is still locked is left behind rather than failing the test.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
