using System;
using System.Globalization;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Bradetix.ProfileEditor.Model;

namespace Bradetix.ProfileEditor.Tests
{
    /// <summary>
    /// DeviceModel.Instance is one per thread, so a body run on a new thread sees a new model.
    /// The thread's culture is fixed, because the model formats numbers with it.
    /// </summary>
    internal static class Fresh
    {
        public static T Run<T>(Func<T> body)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            Thread thread = new Thread(() =>
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                try { result = body(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            });
            thread.Start();
            thread.Join();
            error?.Throw();
            return result;
        }

        public static void Run(Action body)
        {
            Run(() => { body(); return 0; });
        }

        public static DeviceModel Model()
        {
            return Run(() => DeviceModel.Instance);
        }

        // Saving and loading as FileSummary drives them.
        public static byte[] Save(DeviceModel model)
        {
            MemoryStream stream = new MemoryStream();
            new ProfileSerializer(model).SerializeConfig(stream);
            return stream.ToArray();
        }

        public static void Load(DeviceModel model, byte[] file)
        {
            new ProfileDeserializer(model).DeserializeConfig(new MemoryStream(file));
        }

        public static void Load(DeviceModel model, string file)
        {
            Load(model, Encoding.UTF8.GetBytes(file));
        }
    }
}
