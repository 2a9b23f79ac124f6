/*
 * Message kinds that choose the icon shown by Mensagem. Vazio shows no image and removes the
 * icon's space.
 */
namespace TelriZo.TerminalClient.Wpf {
    
    
    public partial class Mensagem {
        
        public enum TpMensagem {
            
            Vazio,
            
            Alerta,
            
            Pergunta,
            
            Erro,
            
            Sucesso,
        }
    }
}
