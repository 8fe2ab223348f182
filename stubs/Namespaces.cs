// Stand-in for the POS host's SDK and the vendor's service proxies: the namespaces that the
// add-in imports and that hold no type it uses, declared so that its using directives resolve,
// and the two types that its aliases name.
namespace Microsoft.Rms.SDK.Business { public class Label { } }
namespace YasnaServiceProxy.Sales.Transaction { public class TransactionBusiness { } }
namespace Microsoft.Rms.AddInViews.Business.Context { }
namespace Microsoft.Rms.AddInViews.Core.ExecutorProvider { }
namespace Microsoft.Rms.AddInViews.Core.UI { }
namespace Microsoft.Rms.AddInViews.Tools { }
namespace Microsoft.Rms.AddInViews.UserManagement.Model { }
namespace Microsoft.Rms.AddInViews.UserManagement.Services { }
namespace Microsoft.Rms.BaseServices.Core { }
namespace Microsoft.Rms.Business.Core.Object { }
namespace Microsoft.Rms.Business.Reporting { }
namespace Microsoft.Rms.Pos.Common.Utilities.CommandExtension { }
namespace Microsoft.Rms.Pos.Common.Utilities.DataGridExtension { }
namespace Microsoft.Rms.SDK.Data.ViewSpecs { }
namespace Microsoft.Rms.Sdk.MultistepOperations.Transactions { }
namespace Microsoft.Rms.UIFramework.Display { }
namespace Microsoft.Rms.UIFramework.Infrastructure { }
namespace YasnaServiceProxy.Accounting.AccountHolder { }
namespace YasnaServiceProxy.Accounting.DebitCredit { }
namespace YasnaServiceProxy.Accounting.HeadLedger { }
namespace YasnaServiceProxy.Company.Account { }
namespace YasnaServiceProxy.Company.Anbar { }
namespace YasnaServiceProxy.Company.Calendar { }
namespace YasnaServiceProxy.Company.Message { }
namespace YasnaServiceProxy.Company.Monitoring { }
namespace YasnaServiceProxy.Company.Test { }
namespace YasnaServiceProxy.Config.Item { }
namespace YasnaServiceProxy.Config.Setting { }
namespace YasnaServiceProxy.Getter { }
namespace YasnaServiceProxy.License { }
namespace YasnaServiceProxy.Logbook { }
namespace YasnaServiceProxy.PersonSystem { }
namespace YasnaServiceProxy.Product.Commission { }
namespace YasnaServiceProxy.Product.Fee { }
namespace YasnaServiceProxy.Product.ItemVarietyColor { }
namespace YasnaServiceProxy.Product.ItemVarietySize { }
namespace YasnaServiceProxy.Report.ReportDesigner { }
namespace YasnaServiceProxy.ReportDesigner { }
namespace YasnaServiceProxy.Sale.Batch { }
namespace YasnaServiceProxy.Sale.Comment { }
namespace YasnaServiceProxy.Sale.Keyboard { }
namespace YasnaServiceProxy.Sale.Product { }
namespace YasnaServiceProxy.Sale.RegisterExtension { }
namespace YasnaServiceProxy.Sale.Report { }
namespace YasnaServiceProxy.Sale.SalesPerson { }
namespace YasnaServiceProxy.Sale.Setting { }
namespace YasnaServiceProxy.Sale.Store { }
namespace YasnaServiceProxy.Sale.Tender { }
namespace YasnaServiceProxy.Sales.Discount { }
namespace YasnaServiceProxy.Sales.Item { }
namespace YasnaServiceProxy.Sales.Tender { }
namespace YasnaServiceProxy.UpdatingProduct { }
