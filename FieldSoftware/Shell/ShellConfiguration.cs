/*
 * Registers shell-wide container settings: a culture change updates the shell resources' culture,
 * and a singleton cache resolves instances by type and name. The "Add Device" and "Kiosk" page
 * presenters are added by name.
 */
using System;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell.Presenter;

namespace CalvaVo.FieldSoftware.Shell
{

    #region Class ShellConfiguration
    public class ShellConfiguration : ConfigurationExpression
    {
        public ShellConfiguration()
        {
            GlobalResources.OnCultureChangedActions.Add( culture => Properties.Resources.Culture = culture);
            // A key named DEFAULT in any letter case resolves the type's unnamed instance; any
            // other name resolves that named instance.
            For<Cache<CacheKey, object>>()
                .Use(context => new Cache<CacheKey, object>(
                                    key => string.Equals("DEFAULT", key.Name, StringComparison.OrdinalIgnoreCase) 
                                        ? context.GetInstance(key.Type)
                                        : context.GetInstance(key.Type, key.Name))) //cache for instance references
                .Singleton();

            For<IPagePresenter>().Add<AddDevicePresenter>().Named( "Add Device" );
            For<IPagePresenter>().Add<KioskPagePresenter>().Named("Kiosk"); 
        }
    }
    #endregion 
}
