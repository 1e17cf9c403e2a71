using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.VoiceAssistant.Services;
using Xunit;

namespace VoiceAssistant.Tests
{
    /// <summary>
    /// What each local recognizer publishes for a phrase its engine heard (the engine itself, the
    /// system speech recognizer, runs on Windows only, so the heard phrase is handed in directly).
    /// </summary>
    public class LocalSpeechRecognitionTests
    {
        private class Menu : MenuSpeechRecognition
        {
            public Menu(IEventAggregator ea, string[] names) : base(ea, names) { }
            public void Hear(string text) { OnRecognized(text); }
        }

        private class Score : ScoreSpeechRecognition
        {
            public Score(IEventAggregator ea, string[] names) : base(ea, names) { }
            public void Hear(string text) { OnRecognized(text); }
        }

        private class Student : StudentSpeechRecognition
        {
            public Student(IEventAggregator ea, string[] names, string[] closeNames) : base(ea, names, closeNames) { }
            public void Hear(string text) { OnRecognized(text); }
        }

        private class Command : CommandSpeechRecognition
        {
            public Command(IEventAggregator ea, IDictionary<string, VoiceCommands> commands) : base(ea, commands) { }
            public void Hear(string text) { OnRecognized(text); }
        }

        [Fact]
        public void HeardPhrases_ArePublishedWithTheTypeTheirReadersExpect()
        {
            var ea = new EventAggregator();
            var local = new List<string>();
            var commands = new List<VoiceCommands>();
            ea.GetEvent<VoiceLocalRecognitionEvent>().Subscribe(m => local.Add(m.VoiceType + ":" + m.Text));
            ea.GetEvent<VoiceCommandEvent>().Subscribe(c => commands.Add(c));

            new Menu(ea, new[] { "作业" }).Hear("作业");
            new Score(ea, new[] { "举手" }).Hear("举手");
            var student = new Student(ea, new[] { "张三" }, new[] { "关闭", "退出" });
            student.Hear("张三");
            student.Hear("退出");
            var command = new Command(ea, new Dictionary<string, VoiceCommands> { { "醒来", VoiceCommands.Awake } });
            command.Hear("醒来");
            command.Hear("别的");

            Assert.Equal(new[] { "Menu:作业", "Score:举手", "Student:张三", "CloseStudent:退出" }, local);
            Assert.Equal(VoiceCommands.Awake, Assert.Single(commands));
        }
    }
}
