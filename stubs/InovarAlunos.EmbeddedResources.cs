// Stand-in for the host's embedded icons (InovarAlunos.EmbeddedResources): each icon is a handle by name, with no image file.
using Gizmox.WebGUI.Common.Resources;

namespace InovarAlunos.EmbeddedResources
{
    public enum MyResourcesIcons
    {
        OPSE__circ_valor_min, OPSE__circ_valor_med, OPSE__circ_valor_max, circ_valor_maximo, Dados,
        analiseVermelho16, analiseAmarelo16, analiseVerde16, star, searchEmpty
    }

    public static class MyResources
    {
        public static AssemblyResourceHandle GetIcon(MyResourcesIcons icon)
        {
            return new AssemblyResourceHandle(icon.ToString());
        }
    }
}
