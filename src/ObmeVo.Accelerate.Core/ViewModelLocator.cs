/*
 * Makes MvvmLight's SimpleIoc the container behind CommonServiceLocator, registers the view models
 * exposed here and the service implementations behind their interfaces, and gives one property per
 * view model that resolves it from that container. The constructor does all of this registration.
 * The host must also call RegisterNavigationService to add its own INavigationService to the same
 * container. SimpleIoc.Default is static, so registrations belong to the process, not to a locator
 * instance.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using ObmeVo.Accelerate.Core.ViewModel;
using CommonServiceLocator;

namespace ObmeVo.Accelerate.Core
{
    public class ViewModelLocator
    {
        /// <summary>
        /// The locator provider is set first so that later ServiceLocator.Current calls reach
        /// SimpleIoc.Default. The order of view model and service registration does not matter,
        /// because SimpleIoc builds an instance only when it is first requested and resolves its
        /// constructor arguments at that point.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            RegisterViewModels();
            RegisterServices();
        }
        /// <summary>
        /// Maps each service interface to its implementation, so any constructor asking for
        /// IJobService, IUserService and the rest receives the class named here. Swapping an
        /// implementation means changing only its line here.
        /// </summary>
        private void RegisterServices()
        {
            SimpleIoc.Default.Register<IAuthorizationService, AuthorizationService>();
            SimpleIoc.Default.Register<IJobService, JobService>();
            SimpleIoc.Default.Register<IFeedbackService, FeedbackService>();
            SimpleIoc.Default.Register<IUserService, UserService>();
        }

        /// <summary>
        /// Registers view model classes as themselves so the properties below can resolve them. A
        /// view model left out here fails to resolve when its property is read.
        /// </summary>
        private void RegisterViewModels()
        {

            SimpleIoc.Default.Register<SplashViewModel>();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<WorkSearchViewModel>();
            SimpleIoc.Default.Register<PostJobViewModel>();
            SimpleIoc.Default.Register<WorkCreatedByMeViewModel>();
            SimpleIoc.Default.Register<PostJobViewModel>();
            SimpleIoc.Default.Register<WorkSearchFilterViewModel>();
            SimpleIoc.Default.Register<MarketPlaceViewModel>();
            SimpleIoc.Default.Register<HowItWorksViewModel>();
            SimpleIoc.Default.Register<HaveYourSayViewModel>();
            SimpleIoc.Default.Register<SkillsandInterestViewModel>();
            SimpleIoc.Default.Register<WorkDetailsViewModel>();
            SimpleIoc.Default.Register<ShortlistPerformerViewModel>();
            SimpleIoc.Default.Register<UserNotificationViewModel>();
            SimpleIoc.Default.Register<UnAuthorizedViewModel>();
            SimpleIoc.Default.Register<CopyrightsViewModel>();
            SimpleIoc.Default.Register<LegalViewModel>();
            SimpleIoc.Default.Register<SecurityPolicyViewModel>();
            SimpleIoc.Default.Register<WorkAppliedViewModel>();
            
            
        }

        /// <summary>
        /// Registers a factory that returns the captured instance, so every request for
        /// INavigationService yields that same object. Any view model or service whose constructor
        /// asks for INavigationService can only be resolved after this call.
        /// </summary>
        public void RegisterNavigationService(INavigationService navigationService)
        {
            SimpleIoc.Default.Register(() => navigationService);
        }

        /// <summary>
        /// Each property asks the container on every read, but SimpleIoc returns its cached default
        /// instance. Repeated reads therefore share state: two reads of MainViewModel give the same
        /// object.
        /// </summary>
        public MainViewModel MainViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public SplashViewModel SplashViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SplashViewModel>();
            }
        }

        public WorkSearchViewModel WorkSearchViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkSearchViewModel>();
            }
        }

        public PostJobViewModel PostJobViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PostJobViewModel>();
            }
        }

        public WorkCreatedByMeViewModel WorkCreatedByMeViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkCreatedByMeViewModel>();
            }
        }

        public WorkSearchFilterViewModel WorkSearchFilterViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkSearchFilterViewModel>();
            }
        }

        public HaveYourSayViewModel HaveYourSayViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HaveYourSayViewModel>();
            }
        }

        public MarketPlaceViewModel MarketPlaceViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MarketPlaceViewModel>();
            }
        }

        public SkillsandInterestViewModel SkillsandInterestViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SkillsandInterestViewModel>();
            }
        }
        public WorkDetailsViewModel WorkDetailsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkDetailsViewModel>();
            }
        }

        public ShortlistPerformerViewModel ShortlistPerformerViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ShortlistPerformerViewModel>();
            }
        }
        /// <summary>
        /// The body is empty, so calling this releases nothing; registrations and cached instances
        /// stay in SimpleIoc.Default.
        /// </summary>
        public static void Cleanup()
        {

        }

        public UserNotificationViewModel UserNotificationViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<UserNotificationViewModel>();
            }
        }

        public UnAuthorizedViewModel UnAuthorizedViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<UnAuthorizedViewModel>();
            }
        }

        public CopyrightsViewModel CopyrightsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CopyrightsViewModel>();
            }
        }

        public LegalViewModel LegalViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LegalViewModel>();
            }
        }


        public SecurityPolicyViewModel SecurityPolicyViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SecurityPolicyViewModel>();
            }
        }

        public HowItWorksViewModel HowItWorksViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HowItWorksViewModel>();
            }
        }
        

        public WorkAppliedViewModel WorkAppliedViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkAppliedViewModel>();
            }
        }
    }
}
