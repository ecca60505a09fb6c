// Stand-in for XamSvg (XamSvg.Shared.Config): library settings. ResourceAssembly is the
// assembly whose embedded resources "res:" SVG names refer to; here it is only kept.
using System.Reflection;

namespace XamSvg.Shared
{
    public static class Config
    {
        public static Assembly ResourceAssembly { get; set; }
    }
}
