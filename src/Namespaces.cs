// The add-in's namespaces that its files import and that hold no type used here, declared so that
// the using directives resolve, and the two types that its aliases name.
namespace Dallerel.Models.Dto.Sale.CalcDto { public class CategoryType { } }
namespace Dallerel.Helper.Utilities { public class TimeSpan { } }
namespace Dallerel.Enums.Values { }
namespace Dallerel.Helper.Caching { }
namespace Dallerel.Helper.Exceptions { }
namespace Dallerel.Helper.HelperClasses { }
namespace Dallerel.Helper.Pers.Enums { }
namespace Dallerel.Helper.Print { }
namespace Dallerel.Helper.ProductProvider { }
namespace Dallerel.Helper.Sales.Tender { }
namespace Dallerel.Helper.Statuses { }
namespace Dallerel.Helper.SystemSetting { }
namespace Dallerel.Models.Common.Enums { }
namespace Dallerel.Models.Dto.Accounting.Account { }
namespace Dallerel.Models.Dto.Accounting.AccountHolder { }
namespace Dallerel.Models.Dto.Accounting.HeadLedger { }
namespace Dallerel.Models.Dto.License { }
namespace Dallerel.Models.Dto.Logbook { }
namespace Dallerel.Models.Dto.Sale.CashPayOut { }
namespace Dallerel.Models.Dto.Sale.Item { }
namespace Dallerel.Models.Dto.Sale.ItemType { }
namespace Dallerel.Models.Dto.Sale.ItemVarety { }
namespace Dallerel.Models.Dto.Sale.ItemVarietyColor { }
namespace Dallerel.Models.Dto.Sale.ItemVarietySize { }
namespace Dallerel.Models.Dto.Sale.KeyboardProductSetting { }
namespace Dallerel.Models.Dto.Sale.Person { }
namespace Dallerel.Models.Dto.Sale.Product { }
namespace Dallerel.Models.Dto.Sale.RegisterExtension { }
namespace Dallerel.Models.Dto.Sale.Report { }
namespace Dallerel.Models.Dto.Sale.SalesPerson { }
namespace Dallerel.Models.Dto.Sale.SalesPersonTarget { }
namespace Dallerel.Models.Dto.Sale.Store { }
namespace Dallerel.Models.ItemTreeData { }
namespace Dallerel.Models.Model { }
namespace Dallerel.Models.ReportControllerData { }
namespace Dallerel.Models.Singleton.Item { }
namespace Dallerel.Models.Singleton.Transaction { }
namespace Dallerel.Providers.Item { }
namespace Dallerel.Providers.ProductGroupTreeProvider.Providers { }
namespace Dallerel.Providers.ReportBrowser { }
namespace Dallerel.Providers.SalesPerson { }
namespace Dallerel.Utility { }
namespace YasnaHelper.Helpers { }
namespace YasnaHelper.Models { }
namespace YasnaLoggerCore { }
