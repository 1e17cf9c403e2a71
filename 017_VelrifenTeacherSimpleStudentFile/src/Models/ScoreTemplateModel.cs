/*
 * Plain matching template that links a name and its similar pinyin strings to a score item and
 * module, with no change notification.
 */
using System.Collections.Generic;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class ScoreTemplateModel
    {
        public ScoreTemplateModel()
        {
            
        }

        public List<string> SimilarPinyins { set; get; }
        public string MatchName { set; get; }
        public int ItemID { set; get; }
        public int ModuleID { set; get; }
        public bool IsAdd { set; get; }
    }
}
