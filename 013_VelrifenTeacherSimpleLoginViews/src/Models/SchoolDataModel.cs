using Velrifen.Adaptor.Common.Models;

namespace Velrifen.TeacherSimple.Login.Models
{
    /// <summary>
    /// A school offered in the binding wizard, with its name's full and first-letter pinyin for
    /// searching.
    /// </summary>
    public class SchoolDataModel
    {
        public SchoolModel School { get; set; }
        public string PinyinCode { get; set; }
        public string SimplePinyinCode { get; set; }
    }
}
