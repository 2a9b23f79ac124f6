using System;
using System.Net;

namespace SeltaTix.Shared.Util.Exceptions
{
    /// <summary>
    /// Carries HTTP failure details from a call to another system; Sistema names that system.
    /// </summary>
    public class ComunicacaoException : Exception
    {
        public ComunicacaoException(HttpStatusCode status, string message, string inMethod, string sistema, string messageResponse, string urlRedirect = "", Exception innerException = null) : base(message, innerException)
        {
            Status = status;
            InMethod = inMethod;
            UrlRedirect = urlRedirect;
            MessageResponse = messageResponse;
            Sistema = sistema;

            // Only 302 Found with a non-blank URL counts as a redirect; other 3xx codes leave
            // IsRedirect false, and it cannot change after construction.
            if (status == HttpStatusCode.Found && !urlRedirect.IsNullOrWhiteSpace())
                IsRedirect = true;
        }

        /// <summary> Status HTTP </summary>
        public HttpStatusCode Status { get; set; }

        /// <summary> Method, Controller + Action </summary>
        public string InMethod { get; set; }

        /// <summary> Url de Redirect em Erro de URL </summary>
        public string UrlRedirect { get; set; }

        /// <summary> Se é um redirect </summary>
        public bool IsRedirect { get; }

        /// <summary> Message Response em formato de string </summary>
        public string MessageResponse { get; set; }

        /// <summary> Nome do Sistema que gerou o erro </summary>
        public string Sistema { get; set; }
    }
}
