/*
 * Shared look for the launcher screens: the common font and the mode name shown in window titles.
 */
using Adaptive.Launcher.Util;
using System.Drawing;

namespace Adaptive.Launcher
{
    public static class DesignUtil
    {
        public static Font ObtemFonte()
        {
            return new Font("Microsoft Sans Serif", 8.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        }

        /// <summary>
        /// Nome do modo para os títulos das telas.
        /// </summary>
        public static string ModoS(ModoConfiguracao modo)
        {
            switch (modo)
            {
                case ModoConfiguracao.Retaguarda:
                    return "Retaguarda";
                case ModoConfiguracao.Rz:
                    return "RZ";
                default:
                    return "Frente de Caixa";
            }
        }
    }
}
