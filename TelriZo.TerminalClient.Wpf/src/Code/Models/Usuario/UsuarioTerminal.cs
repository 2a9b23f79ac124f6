using Zenlenex_Framework.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Usuario
{
    /// <summary>
    /// User credentials and permission flags read from one row. Here Converte comes from
    /// Zenlenex_Framework.Util, not from the Shared.Util used by the other models.
    /// </summary>
    public class UsuarioTerminal
    {
        /// <summary>
        /// The xCodigo of LocalizarUsuario: 0 filters by no code, so the user is found by name
        /// and password.
        /// </summary>
        public enum EnumIdTipoRetorno
        {
            Identificador = 0
        }

        public UsuarioTerminal(DataRow dataRow)
        {
            // A null row leaves every permission false or zero and both nullable flags null.
            if (dataRow == null)
            {
                return;
            }

            try
            {

                // Each flag is read as text, then as an int, then as a bool.
                IdUsuario = Converte.ToInt(dataRow["usu_idUsuario"].ToString());
                Usuario = dataRow["usu_usuario"].ToString();
                Nome = dataRow["usu_xNome"].ToString();
                Senha = dataRow["usu_senha"].ToString();
                TpCriptografia = Converte.ToInt(dataRow["usu_tpCriptografia"] ?? "0");
                PermAbrirTerminal = Converte.ToBoolean(Converte.ToInt(dataRow["usu_permAbrirTerminal"].ToString()));

                PermTpDescItem = Converte.ToInt(dataRow["usu_permTpDescItem"].ToString());
                // This flag has its own try. When the column can't be read it becomes null and
                // reading goes on, whereas a failure on the other flags stops everything after it.
                try
                {
                    PermAcrescItem = Converte.ToBoolean(Converte.ToInt(dataRow["usu_permAcrescItem"].ToString()));
                }
                catch 
                {
                    PermAcrescItem = null;
                }

                PermDescMaximo = Converte.ToDecimal(dataRow["usu_permDescMaximo"].ToString());
                PermCancItem = Converte.ToBoolean(Converte.ToInt(dataRow["usu_permCancItem"].ToString()));

                PermTransfItem = Converte.ToBoolean(Converte.ToInt(dataRow["usu_permTransfItem"].ToString()));
                // Same rule as PermAcrescItem: null means the column could not be read.
                try
                {
                    PermCancCupom = Converte.ToBoolean(Converte.ToInt( dataRow["usu_permCancCupom"].ToString()));
                }
                catch 
                {
                    PermCancCupom = null;
                }
                PermReabrirCupom = Converte.ToBoolean(Converte.ToInt(dataRow["usu_permReabrirCupom"].ToString()));


                // The decimal-place counts are read last, so any earlier failure leaves both at 0.
                CasasValor = Converte.ToInt(dataRow["casasValor"].ToString());
                CasasQuantidade = Converte.ToInt(dataRow["casasQuantidade"].ToString());
                
            }
            catch
            {


            }
        }

      
        /// <summary>
        /// id do funcionario
        /// </summary>
        public int IdUsuario { get; set; }
        /// <summary>
        /// Codigo do funcionario
        /// </summary>
        public string Usuario { get; set; }
        /// <summary>
        /// Nome do funcionario
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Senha do funcionario
        /// </summary>
        public string Senha { get; set; }

        /// <summary>
        /// indicador da permissão de abrir o terminal
        /// </summary>
        public bool PermAbrirTerminal { get; set; }

        /// <summary>
        /// tipo da criptografia 
        /// </summary>
        public int TpCriptografia { get; set; }

        /// <summary>
        /// indicador do tipo de desconto permitido
        /// </summary>
        public int PermTpDescItem { get; set; }

        /// <summary>
        /// indicador da permissão de acrescimo
        /// </summary>
        public bool? PermAcrescItem { get; set; }

        /// <summary>
        /// valor maximo de desconto permitido
        /// </summary>
        public decimal PermDescMaximo { get; set; }

        /// <summary>
        /// indicador de cancelameno de itens
        /// </summary>
        public bool PermCancItem { get; set; }

        /// <summary>
        /// indicador de cancelameno de cupons
        /// </summary>
        public bool? PermCancCupom { get; set; }

        /// <summary>
        ///  indicador de reabertura de cupons
        /// </summary>
        public bool PermReabrirCupom { get; set; }

        /// <summary>
        /// indicador de Casas de valor
        /// </summary>
        public int CasasValor { get; set; }

        /// <summary>
        /// indicador de Casas de quantidade
        /// </summary>
        public int CasasQuantidade { get; set; }

        /// <summary>
        /// indicador transferencia de itens entre pedidos
        /// </summary>
        public bool PermTransfItem { get; set; }
    }
}
