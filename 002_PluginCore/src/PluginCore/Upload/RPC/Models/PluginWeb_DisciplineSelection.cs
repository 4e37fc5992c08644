/*
 * Holds a discipline and a sub-discipline choice, with flags to leave each blank or to use a fixed
 * constant value instead.
 */
namespace PluginCore.Upload.RPC.Models
{
    class PluginWeb_DisciplineSelection
    {
        public string Discipline;
        public string SubDiscipline;
        public bool BlankDiscipline;
        public bool BlankSubDiscipline;
        public bool ConstantDiscipline;
        public bool ConstantSubDiscipline;
        public string ConstantValueDiscipline;
        public string ConstantValueSubDiscipline;
    }
}
