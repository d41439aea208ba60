namespace DigiBook.Models
{
    // Markers on the request models: RestManager picks the service, verb and encoding from them.
    public interface IPlatformApplication { }
    public interface IPlatformPublic { }
    public interface IMethodGet { }
    public interface IMethodPost { }
    public interface IMethodPatch { }
    public interface IServicePublic { }
    public interface IServiceApi { }
    public interface IDataTypeQuery { }
    public interface IDataTypeBodyForm { }
}
