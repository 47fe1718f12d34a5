/*
 * Registers the AutoMapper maps in both directions between launcher content, configuration option
 * values and their data contract objects. Maps from the interfaces produce the Dto types, and maps
 * from the Dto types build the concrete model classes. Each derived pair names its base pair, so
 * members configured on the base map are reused.
 */
using AutoMapper;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Engine.Models.Dtos;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model.Persistence
{
    /// <summary>
    /// The Dto Mapping profile.
    /// </summary>
    /// <seealso cref="Profile" />
    internal class DtoMappingProfile : Profile
    {
        public DtoMappingProfile()
        {
            CreateMap<ICustomConfigurationOptionValue, CustomConfigurationOptionValueDto>();
            CreateMap<ILauncherContentConfigurationOptionValue, LauncherContentConfigurationOptionValueDto>()
                .IncludeBase<ICustomConfigurationOptionValue, CustomConfigurationOptionValueDto>();
            // The target is an interface, so Include sends this map on to the concrete
            // CustomConfigurationOptionValue to build the object.
            CreateMap<CustomConfigurationOptionValueDto, ICustomConfigurationOptionValue>()
                .Include<CustomConfigurationOptionValueDto, CustomConfigurationOptionValue>();
            CreateMap<CustomConfigurationOptionValueDto, CustomConfigurationOptionValue>();
            CreateMap<LauncherContentConfigurationOptionValueDto, LauncherContentConfigurationOptionValue>()
                .IncludeBase<CustomConfigurationOptionValueDto, CustomConfigurationOptionValue>();
            CreateMap<ILauncherContent, LauncherContentDto>();

            // IncludeBase reuses the base map's members and lets a map to LauncherContentDto pick
            // this one when the source is an ILauncherRoot. The four maps below do the same for
            // their own types.
            CreateMap<ILauncherRoot, LauncherRootDto>()
                .IncludeBase<ILauncherContent, LauncherContentDto>();
            CreateMap<ILauncherPage, LauncherPageDto>()
                .IncludeBase<ILauncherContent, LauncherContentDto>();
            CreateMap<ILauncherSubpage, LauncherSubpageDto>()
                .IncludeBase<ILauncherContent, LauncherContentDto>();
            CreateMap<ILauncherCategory, LauncherCategoryDto>()
                .IncludeBase<ILauncherContent, LauncherContentDto>();
            CreateMap<ILauncherLeaf, LauncherLeafDto>()
                .IncludeBase<ILauncherContent, LauncherContentDto>();

            // The same pattern applies on the way back: a request for ILauncherContent goes to
            // LauncherContent, and the IncludeBase maps below then pick the concrete class by the
            // Dto's runtime type.
            CreateMap<LauncherContentDto, ILauncherContent>()
                .Include<LauncherContentDto, LauncherContent>();
            CreateMap<LauncherContentDto, LauncherContent>();

            CreateMap<LauncherRootDto, LauncherRoot>()
                .IncludeBase<LauncherContentDto, LauncherContent>();
            CreateMap<LauncherPageDto, LauncherPage>()
                .IncludeBase<LauncherContentDto, LauncherContent>();
            CreateMap<LauncherSubpageDto, LauncherSubpage>()
                .IncludeBase<LauncherContentDto, LauncherContent>();
            CreateMap<LauncherCategoryDto, LauncherCategory>()
                .IncludeBase<LauncherContentDto, LauncherContent>();
            CreateMap<LauncherLeafDto, LauncherLeaf>()
                .IncludeBase<LauncherContentDto, LauncherContent>();
        }
    }
}
