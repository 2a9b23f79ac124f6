/*
 * Brazilian states and the Federal District, numbered 1 to 27, each with a Description attribute
 * holding its upper-case name with accents, which code that reads the attribute can show. The
 * numbers are not in alphabetical order: RORAIMA is 9, between ESPIRITO_SANTO and GOIAS, and
 * TOCANTINS (24) comes before SANTA_CATARINA (25). Stored values must therefore be mapped through
 * this table.
 */
using System.ComponentModel;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public enum EstadoID
    {
        [Description("ACRE")]
        ACRE = 1,
        [Description("ALAGOAS")]
        ALAGOAS = 2,
        [Description("AMAPÁ")]
        AMAPA = 3,
        [Description("AMAZONAS")]
        AMAZONAS = 4,
        [Description("BAHIA")]
        BAHIA = 5,
        [Description("CEARÁ")]
        CEARA = 6,
        [Description("DISTRITO FEDERAL")]
        DISTRITO_FEDERAL = 7,
        [Description("ESPÍRITO SANTO")]
        ESPIRITO_SANTO = 8,
        /// <summary>
        /// The fixed value 9 sits out of alphabetical order; moving it would change what stored
        /// values mean.
        /// </summary>
        [Description("RORAIMA")]
        RORAIMA = 9,
        [Description("GOIÁS")]
        GOIAS = 10,
        [Description("MARANHÃO")]
        MARANHAO = 11,
        [Description("MATO GROSSO")]
        MATO_GROSSO = 12,
        [Description("MATO GROSSO DO SUL")]
        MATO_GROSSO_DO_SUL = 13,
        [Description("MINAS GERAIS")]
        MINAS_GERAIS = 14,
        [Description("PARÁ")]
        PARA = 15,
        [Description("PARAÍBA")]
        PARAIBA = 16,
        [Description("PARANÁ")]
        PARANA = 17,
        [Description("PERNAMBUCO")]
        PERNAMBUCO = 18,
        [Description("PIAUÍ")]
        PIAUI = 19,
        [Description("RIO DE JANEIRO")]
        RIO_DE_JANEIRO = 20,
        [Description("RIO GRANDE DO NORTE")]
        RIO_GRANDE_DO_NORTE = 21,
        [Description("RIO GRANDE DO SUL")]
        RIO_GRANDE_DO_SUL = 22,
        [Description("RONDÔNIA")]
        RONDONIA = 23,
        [Description("TOCANTINS")]
        TOCANTINS = 24,
        [Description("SANTA CATARINA")]
        SANTA_CATARINA = 25,
        /// <summary>
        /// Unlike the other multi-word names, this identifier has no underscore, so matching by
        /// name must use SAOPAULO.
        /// </summary>
        [Description("SÃO PAULO")]
        SAOPAULO = 26,
        [Description("SERGIPE")]
        SERGIPE = 27
    };
}
