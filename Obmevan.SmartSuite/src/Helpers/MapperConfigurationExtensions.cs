using System.Collections.Generic;
using System.Reflection;
using AutoMapper;
using AutoMapper.Configuration;

namespace Obmevan.SmartSuite.Helpers
{
    public static class MapperConfigurationExtensions
    {
        /// <summary>
        /// AutoMapper 8 tries every one-argument extension method of System.Linq.Enumerable, hidden
        /// ones included, on each source type; on .NET 8 and later the hidden constrained ones
        /// (MaxFloat and the like) throw when built, so only public methods are kept.
        /// </summary>
        public static void SkipNonPublicSourceExtensionMethods(this IMapperConfigurationExpression cfg)
        {
            ((List<MethodInfo>)((IProfileConfiguration)cfg).SourceExtensionMethods).RemoveAll(m => !m.IsPublic);
        }
    }
}
