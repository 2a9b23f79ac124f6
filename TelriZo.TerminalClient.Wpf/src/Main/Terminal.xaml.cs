using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Controls;
using TelriZo.TerminalClient.Wpf.Controls.Terminal;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Main
{
    /// <summary>
    /// Counter terminal (TipoTerminal 0). The order, its items and the panels run on the sale
    /// host of PreVenda; here the seller comes from the terminal's seller list (V) and products
    /// also from the category grid (F2).
    /// </summary>
    public partial class Terminal : UserControl
    {
        private PreVenda xPreVenda;

        public Terminal(Principal principal)
        {
            InitializeComponent();
            Configuracoes.Cor_Terminal.InicializarCores(this);
            xPreVenda = new PreVenda(principal);
            xPreVenda.AtalhoTela = Registro_ExecutarAtalho;
            GridVenda.Children.Add(xPreVenda);
        }

        #region " CONTROLE DE TERMINAL"

        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            xPreVenda.Control_KeyDown(sender, e);
        }

        /// <summary>
        /// V and F2, typed or chosen in the help; PreVenda runs every other shortcut. V follows this
        /// terminal's "Selecionar Vendedor na Venda" (SelecionarVendedor); off, it does nothing, since
        /// PreVenda's V (PermiteSelVendedor) is a pre-sale setting.
        /// </summary>
        private bool Registro_ExecutarAtalho(Key xTecla)
        {
            if (xTecla == Key.V && Configuracoes.SelecionarVendedor)
            {
                ListarVendedores xVendedores = new ListarVendedores();
                xVendedores.OnSelecionouVendedor += (xCodigo, xNome, xSeguirFluxo) => xPreVenda.Registro_SelecionarVendedor(xCodigo, xNome);
                xVendedores.OnFecharTela += (xSelecionado) => xPreVenda.ValidaStatusPDV();
                xPreVenda.Registro_AbrirPainel(xVendedores, xVendedores.KeyDownExecute);
                xVendedores.Show();
                return true;
            }
            if (xTecla == Key.F2)
            {
                GradeProdutos xGrade = new GradeProdutos();
                xGrade.IdTabela = xPreVenda.IdTabela;
                xGrade.onRegistro_AdicionarProduto += (xIdProduto, xCodigo, xQtde) =>
                {
                    xPreVenda.Registro_AdicionarProduto(xIdProduto, xCodigo, xQtde);
                    xPreVenda.Registro_VoltarPainel(xGrade, xEvTecla => xGrade.Control_KeyDown(this, xEvTecla));
                };
                xGrade.onRegistro_SairTela += xPreVenda.ValidaStatusPDV;
                xPreVenda.Registro_AbrirPainel(xGrade, xEvTecla => xGrade.Control_KeyDown(this, xEvTecla));
                return true;
            }
            return xTecla == Key.V;
        }

        #endregion
    }
}
