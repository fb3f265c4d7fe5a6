/*
 * Builds a flat table of every model once, by taking each decoder type's SupportedModels array and
 * stamping every entry with that decoder's Type. Lookups match the model string exactly. GetMeter
 * finds the entry, uses reflection to pick the decoder constructor that matches the runtime types
 * of the connection arguments, and then writes the requested model name onto the new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataReader
{
    /// <summary>
    /// One meter model a decoder class reads. Each decoder lists its models in its SupportedModels
    /// array; GetMeter creates the decoder whose list holds the model.
    /// </summary>
    public class SupportedModel
    {
        public bool IsSerialPort { get; set; }
        public bool IsUSB { get; set; }
        public string Model { get; set; }
        public int DefaultSerialSpeed { get; set; }
        public string Series { get; set; }
        public ushort USBVID { get; set; }
        public ushort USBPID { get; set; }
        /// <summary>
        /// Filled in by the Models getter, so it is set on every entry reached through Models or
        /// GetModelInfo.
        /// </summary>
        internal Type Reader { get; private set; }

        private static SupportedModel[] _models;

        /// <summary>
        /// Every model of every decoder, the Virtual meter and the Debug Reader included.
        /// </summary>
        public static SupportedModel[] Models
        {
            get
            {
                // Built on first access; after that the same array is returned, so entries added
                // to a decoder's list later are not picked up.
                if (_models == null)
                {
                    var readers = new Dictionary<Type, SupportedModel[]>
                    {
                        { typeof(Virtual), Virtual.SupportedModels },
                        { typeof(DebugReader), DebugReader.SupportedModels },
                        { typeof(ES51922), ES51922.SupportedModels },
                        { typeof(ES51960), ES51960.SupportedModels },
                        { typeof(ES51962), ES51962.SupportedModels },
                        { typeof(ES51964), ES51964.SupportedModels },
                        { typeof(ES51968), ES51968.SupportedModels },
                        { typeof(ES51978), ES51978.SupportedModels },
                        { typeof(ES51986), ES51986.SupportedModels },
                        { typeof(FS9721LP3), FS9721LP3.SupportedModels },
                        { typeof(FS9922DMM4), FS9922DMM4.SupportedModels },
                    };
                    foreach (var reader in readers)
                        foreach (var model in reader.Value) model.Reader = reader.Key;
                    // If two decoders list the same model string, both entries stay and
                    // GetModelInfo returns whichever comes first.
                    _models = readers.SelectMany(r => r.Value).ToArray();
                }
                return _models;
            }
        }

        public static SupportedModel GetModelInfo(string Model)
        {
            // The match is exact and case-sensitive; null or an unknown name gives null.
            return Models.FirstOrDefault(m => m.Model == Model);
        }

        public static DMMBase GetMeter(string Model, string ComPort, int Baud)
        {
            return Create(Model, ComPort, Baud);
        }

        public static DMMBase GetMeter(string Model, int VID, int PID)
        {
            return Create(Model, VID, PID);
        }

        /// <summary>
        /// Uses the decoder's constructor that takes the given connection, or its parameterless one
        /// (Virtual, Debug Reader).
        /// </summary>
        private static DMMBase Create(string Model, params object[] connection)
        {
            SupportedModel info = GetModelInfo(Model);
            if (info == null) throw new ApplicationException(string.Format("Unsupported Model: {0}", Model));
            // The constructor is chosen by runtime types: GetMeter(model, "COM3", 9600) looks for
            // (string, int), and the VID/PID overload looks for (int, int). A null ComPort makes
            // GetType throw NullReferenceException.
            var ctor = info.Reader.GetConstructor(connection.Select(c => c.GetType()).ToArray());
            // Without the matching constructor, a parameterless one is used, so the Virtual meter
            // and the Debug Reader accept either connection and ignore it; the model is refused
            // only when both constructors are missing.
            if (ctor == null && info.Reader.GetConstructor(Type.EmptyTypes) == null)
                throw new ApplicationException(string.Format("{0} can not connect this way", Model));
            var meter = (DMMBase)(ctor != null ? ctor.Invoke(connection) : Activator.CreateInstance(info.Reader));
            // One decoder class serves several models, so the chosen model string is stored on the
            // instance.
            meter.Model = Model;
            return meter;
        }
    }
}
