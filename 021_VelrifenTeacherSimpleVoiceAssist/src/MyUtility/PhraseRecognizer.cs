using System;
using System.Speech.Recognition;

namespace Velrifen.TeacherSimple.VoiceAssistant.MyUtility
{
    /// <summary>
    /// The system speech recognizer listening on the default capture device for a fixed list of
    /// phrases, from construction until Dispose. Each phrase heard is passed to the callback on
    /// the recognizer's thread.
    /// </summary>
    public class PhraseRecognizer : IDisposable
    {
        private readonly SpeechRecognitionEngine engine;
        private readonly Action<string> recognized;

        public PhraseRecognizer(string[] phrases, Action<string> recognized)
        {
            this.recognized = recognized;
            engine = new SpeechRecognitionEngine();
            try
            {
                GrammarBuilder builder = new GrammarBuilder(new Choices(phrases));
                builder.Culture = engine.RecognizerInfo.Culture;
                engine.LoadGrammar(new Grammar(builder));
                engine.SpeechRecognized += Engine_SpeechRecognized;
                engine.SetInputToDefaultAudioDevice();
                engine.RecognizeAsync(RecognizeMode.Multiple);
            }
            catch
            {
                engine.Dispose();
                throw;
            }
        }

        private void Engine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            recognized(e.Result.Text);
        }

        public void Dispose()
        {
            engine.SpeechRecognized -= Engine_SpeechRecognized;
            engine.RecognizeAsyncCancel();
            engine.Dispose();
        }
    }
}
