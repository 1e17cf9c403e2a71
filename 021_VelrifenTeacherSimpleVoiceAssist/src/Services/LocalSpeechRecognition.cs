using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Utility;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.VoiceAssistant.MyUtility;

namespace Velrifen.TeacherSimple.VoiceAssistant.Services
{
    /// <summary>
    /// Listens locally (system speech recognizer, default capture device) for a fixed list of
    /// phrases while started and hands each phrase heard to OnRecognized. With no phrases it
    /// listens for nothing.
    /// </summary>
    public abstract class LocalSpeechRecognition
    {
        protected readonly IEventAggregator eventAggregator;
        private readonly string[] phrases;
        private IDisposable recognizer;

        protected LocalSpeechRecognition(IEventAggregator eventAggregator, IEnumerable<string> phrases)
        {
            this.eventAggregator = eventAggregator;
            this.phrases = phrases == null ? new string[0] : phrases.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToArray();
        }

        public void Start()
        {
            if (recognizer != null || phrases.Length == 0)
                return;
            try
            {
                recognizer = new PhraseRecognizer(phrases, OnRecognized);
            }
            catch (Exception ex)
            {
                // No recognizer installed or no capture device: local phrases are not heard.
                LogMgr.Instance.LogException(ex);
            }
        }

        public void Stop()
        {
            if (recognizer != null)
            {
                recognizer.Dispose();
                recognizer = null;
            }
        }

        protected abstract void OnRecognized(string text);

        protected void PublishLocal(string text, VoiceLocalTypes voiceType)
        {
            eventAggregator.GetEvent<VoiceLocalRecognitionEvent>().Publish(new VoiceLocalRcognitionModel { Text = text, VoiceType = voiceType });
        }
    }

    /// <summary>
    /// The enabled main menus, by name.
    /// </summary>
    public class MenuSpeechRecognition : LocalSpeechRecognition
    {
        public MenuSpeechRecognition(IEventAggregator eventAggregator, string[] menuNames)
            : base(eventAggregator, menuNames)
        {
        }

        protected override void OnRecognized(string text)
        {
            PublishLocal(text, VoiceLocalTypes.Menu);
        }
    }

    /// <summary>
    /// The class's score items, by match name.
    /// </summary>
    public class ScoreSpeechRecognition : LocalSpeechRecognition
    {
        public ScoreSpeechRecognition(IEventAggregator eventAggregator, string[] scoreNames)
            : base(eventAggregator, scoreNames)
        {
        }

        protected override void OnRecognized(string text)
        {
            PublishLocal(text, VoiceLocalTypes.Score);
        }
    }

    /// <summary>
    /// The class's student names, and the words that close an open student.
    /// </summary>
    public class StudentSpeechRecognition : LocalSpeechRecognition
    {
        private readonly HashSet<string> closeNames;

        public StudentSpeechRecognition(IEventAggregator eventAggregator, string[] names, string[] closeNames)
            : base(eventAggregator, (names ?? new string[0]).Concat(closeNames ?? new string[0]))
        {
            this.closeNames = new HashSet<string>(closeNames ?? new string[0]);
        }

        protected override void OnRecognized(string text)
        {
            PublishLocal(text, closeNames.Contains(text) ? VoiceLocalTypes.CloseStudent : VoiceLocalTypes.Student);
        }
    }

    /// <summary>
    /// Spoken assistant commands: each phrase publishes its VoiceCommands value. None are given
    /// by default (null), so it hears nothing until phrases are passed.
    /// </summary>
    public class CommandSpeechRecognition : LocalSpeechRecognition
    {
        private readonly IDictionary<string, VoiceCommands> commands;

        public CommandSpeechRecognition(IEventAggregator eventAggregator, IDictionary<string, VoiceCommands> commands)
            : base(eventAggregator, commands == null ? null : commands.Keys)
        {
            this.commands = commands ?? new Dictionary<string, VoiceCommands>();
        }

        protected override void OnRecognized(string text)
        {
            VoiceCommands command;
            if (commands.TryGetValue(text, out command))
                eventAggregator.GetEvent<VoiceCommandEvent>().Publish(command);
        }
    }
}
