// Stand-in for the maker's fingerprint-reader library: the record stored with a fingerprint (as 003 enrols it and
// reads it back on a successful read) and the kinds of OnCallback message.
namespace Zenlenex_AccessControl.Code.Model
{
    public class BiometriaZenlenex
    {
        public int IdLoja { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
    }

    public enum TipoCalback
    {
        AguardandoDedo,
        TipoApi,
        Erro
    }
}
