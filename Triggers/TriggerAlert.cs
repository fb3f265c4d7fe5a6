/*
 * Holds the settings for how one tripped trigger is announced: its mode, sound, frequencies,
 * colour and message. Trigger reads and writes these settings as XML attributes, and the class
 * itself only supplies a display string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Utils;

namespace Triggers
{
    [Serializable]
    public class TriggerAlert
    {
        public enum ModeEnum
        {
            [Description("Audio & Show Popup")] AUDIO_VISUAL,
            [Description("Show Popup")] VISUAL,
            [Description("Add to Log")] LOG
        }

        public bool Changed { get; set; }

        public bool Delete { get; set; }

        public ModeEnum Mode { get; set; }

        public string SoundFile { get; set; }

        public double StartFreq { get; set; }

        public double EndFreq { get; set; }

        public double PlayFreq { get; set; }

        public bool Loop { get; set; }

        public string CustomMessage { get; set; }

        public Color AlertColor { get; set; }

        /// <summary>
        /// Builds a display string for the mode. For example, AUDIO_VISUAL with looping reads "Show
        /// Alert and Play File: a.wav (Looped)". Any value outside the enum gives an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (Mode)
            {
                case ModeEnum.LOG:
                    return "Add to Log";
                case ModeEnum.AUDIO_VISUAL:
                    return String.Format("Show Alert and Play File: {0} {1}", SoundFile, (Loop) ? "(Looped)" : "");
                case ModeEnum.VISUAL:
                    return "Show Alert";
                default:
                    return String.Empty;
            }
        }
    }
}
