using System.Drawing;
using System.Globalization;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    /// <summary>
    /// View model used solely by the splash screen (dialog) components
    /// </summary>
    public class SplashViewModel : SynchronizedBaseEntity
    {
        private string copyright;
        private string disclaimer;
        private bool disclaimerVisible;
        private CultureInfo language;
        /// <summary>
        /// LanguageVisible and DisclaimerVisible are independent flags. Setting Language or
        /// Disclaimer does not change them.
        /// </summary>
        private bool languageVisible;
        private Image productLogo;
        private string productTitle;
        private Size screenSize;
        private string userId;
        private string version;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashViewModel" /> class.
        /// </summary>
        public SplashViewModel()
        {
            // The splash layout uses 320 by 394 until ScreenSize is set.
            screenSize = new Size(320, 394);
        }

        /// <summary>
        /// Gets or sets the copyright
        /// </summary>
        public string Copyright
        {
            get
            {
                return copyright;
            }


            set
            {
                // As in every setter here, the name passed to Set must match the property name.
                Set(ref copyright, value, "Copyright");
            }

        }

        /// <summary>
        /// Gets or sets the disclaimer
        /// </summary>
        public string Disclaimer
        {
            get
            {
                return disclaimer;
            }


            set
            {
                Set(ref disclaimer, value, "Disclaimer");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disclaimer visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [disclaimer visible]; otherwise, <c>false</c>.
        /// </value>
        public bool DisclaimerVisible
        {
            get
            {
                return disclaimerVisible;
            }


            set
            {
                Set(ref disclaimerVisible, value, "DisclaimerVisible");
            }
        }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public CultureInfo Language
        {
            get
            {
                return language;
            }


            set
            {
                Set(ref language, value, "Language");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [language visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [language visible]; otherwise, <c>false</c>.
        /// </value>
        public bool LanguageVisible
        {
            get
            {
                return languageVisible;
            }


            set
            {
                Set(ref languageVisible, value, "LanguageVisible");
            }
        }

        /// <summary>
        /// Gets the product logo
        /// </summary>
        public Image ProductLogo
        {
            get
            {
                return productLogo;
            }


            set
            {
                // Only "ProductLogo" is raised here. ProductLogoVisible and ProductTitleVisible
                // depend on it but get no change of their own in this code.
                Set(ref productLogo, value, "ProductLogo");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [product logo visible].
        /// </summary>
        public bool ProductLogoVisible
        {
            get
            {
                // A logo hides the title. Exactly one of the two is visible: the logo when one is
                // set, the title otherwise.
                return ProductLogo != null;
            }
        }

        /// <summary>
        /// Gets the product title
        /// </summary>
        public string ProductTitle
        {
            get
            {
                return productTitle;
            }


            set
            {
                Set(ref productTitle, value, "ProductTitle");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [product title visible].
        /// </summary>
        public bool ProductTitleVisible
        {
            get
            {
                // This is the inverse of ProductLogoVisible, so clearing the logo brings the title
                // back.
                return ProductLogo == null;
            }
        }

        /// <summary>
        /// Gets or sets the size of the screen.
        /// </summary>
        public Size ScreenSize
        {
            get
            {
                return screenSize;
            }


            set
            {
                Set(ref screenSize, value, "ScreenSize");
            }
        }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public string UserId
        {
            get
            {
                return userId;
            }


            set
            {
                Set(ref userId, value, "UserId");
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }


            set
            {
                Set(ref version, value, "Version");
            }
        }
    }
}
