using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Transfer.BDE;
using Brarovo.Integration.StoreHouse;

namespace Brarovo.StoreHouseInterface
{
    /// <summary>
    /// Класс, делающий непосредственную работу по выгрузке данных в StoreHouse
    /// </summary>
    public class ExportToStoreHouse
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(ExportToStoreHouse));

        /// <summary>
        /// Максимальное число поддерживаемых модификаторов.
        /// </summary>
        public static int MaxNumberOfSupportedModifiers = 32767;
        private const int UiSensitivityValue = 5;
        public const int RkeeperModifierWeight = 1;
        private const int MenuItemTypeModifier = 2;
        private const int MenuGroupTypeModifiers = 2;
        private const string TablePassword = "TABLE_PASSWORD_PLACEHOLDER";
        public static string BDEPath;

        public static IExportManager ExportManager = new DefaultExportManager();

        private readonly MappingSHExport mappingShExport;

        protected List<Brarovo.Data.ItemSaleEvent> saleEvents;
        protected Dictionary<Guid, ICollection<OrderPaymentTransaction>> transactionsMap;
        protected List<OrderPaymentEvent> ordersList;
        protected Dictionary<Guid, DateTime> sessionDatesMap;

        internal string SalesDepartment { get; private set; }
        internal Dictionary<int, string> SalesDepartmentMap { get; private set; }

        public ExportToStoreHouse(MappingSHExport mappingShExport = null)
        {
            this.mappingShExport = mappingShExport ?? new MappingSHExport();

            BDEPath = BDEHelper.GetBDEPath();
        }

        /// <summary>
        /// Выгрузка меню
        /// </summary>
        public void ExportMenu(string exportDirectory,
                               string storeHouseExportDepartment,
                               bool treatModifierAsDish,
                               Func<bool> isCancellationNeeded,
                               DateTime? from = null,
                               DateTime? to = null)
        {
            WriteDbFromResources(exportDirectory, ExportManager.DictionaryFileNames, true);

            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
#if !SH_INTEGRATION
                    Log.Info("Выгрузка меню стартовала");
#endif
                    database.Directory = exportDirectory;

                    var dictionaryWriter = CreateDictionaryWriter(this);
                    dictionaryWriter.WritePaymentTypes(database);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WriteDeleteReasons(database);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WriteDepartment(database, storeHouseExportDepartment, null);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    bool hasProductCategories = dictionaryWriter.WriteMenus(database, treatModifierAsDish, isCancellationNeeded);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WriteModifiers(database, treatModifierAsDish, isCancellationNeeded);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WriteCategories(database, hasProductCategories);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WriteBonusesOrDiscountsData(database);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    dictionaryWriter.WritePersonals(database, from, to);
                }
            }
        }

        /// <summary>
        /// Выгрузка официантов
        /// </summary>
        public void ExportPersonal(string exportDirectory, DateTime? from=null, DateTime? to=null)
        {
            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
                    database.Directory = exportDirectory;

                    var dictionaryWriter = CreateDictionaryWriter(this);
                    dictionaryWriter.WritePersonals(database, from, to);
                }
            }
        }

        /// <summary>
        /// Выгрузка продаж
        /// </summary>
        public void ExportSales(string storeHouseExportPath, DateTime? dateFrom, DateTime? dateTo, string storeHouseExportDepartment, Func<bool> isCancellationNeeded)
        {
            ExportSales(storeHouseExportPath, dateFrom, dateTo, false, storeHouseExportDepartment, null, false, true, isCancellationNeeded);
        }

        public void ExportSales(string storeHouseExportPath, DateTime? dateFrom, DateTime? dateTo, string storeHouseExportDepartment, Boolean treatModifierAsDish, Func<bool> isCancellationNeeded)
        {
            ExportSales(storeHouseExportPath, dateFrom, dateTo, false, storeHouseExportDepartment, null, treatModifierAsDish, true, isCancellationNeeded);
        }

        /// <summary>
        /// Выгрузка продаж
        /// </summary>
        public void ExportSales(string storeHouseExportPath,
                                DateTime? dateFrom,
                                DateTime? dateTo,
                                bool onlyPlannedSales,
                                string storeHouseExportDepartment,
                                Dictionary<int, string> cashRegisterToDepartMap,
                                Boolean treatModifierAsDish,
                                Boolean createDbDictionaries,
                                Func<bool> isCancellationNeeded)
        {
            SalesDepartment = storeHouseExportDepartment;
            SalesDepartmentMap = cashRegisterToDepartMap;
            WriteSalesDbFromResources(ExportManager.SalesFileNames, storeHouseExportPath, createDbDictionaries);

            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
#if !SH_INTEGRATION
                    Log.Info("Выгрузка продаж стартовала");
#endif
                    database.Directory = storeHouseExportPath;

                    if (createDbDictionaries)
                    {
                        var dictionaryWriter = CreateDictionaryWriter(this);
                        dictionaryWriter.WritePaymentTypes(database);
                        if (isCancellationNeeded())
                        {
                            return;
                        }

                        dictionaryWriter.WriteDeleteReasons(database);
                        if (isCancellationNeeded())
                        {
                            return;
                        }

                        dictionaryWriter.WriteDepartment(database, storeHouseExportDepartment, cashRegisterToDepartMap);
                        if (isCancellationNeeded())
                        {
                            return;
                        }
                    }

                    Prepare(dateFrom, dateTo, onlyPlannedSales, cashRegisterToDepartMap);

                    var paymentWriter = CreatePaymentWriter(this, storeHouseExportDepartment, cashRegisterToDepartMap, isCancellationNeeded);

                    int deliveryMaxDiscountType = paymentWriter.WritePayments(database);
                    if (isCancellationNeeded())
                    {
                        return;
                    }

                    paymentWriter.WriteDishes(database, treatModifierAsDish, mappingShExport.ExportMessageBoxMode, deliveryMaxDiscountType);
                    var discountWriter = CreateDiscountWriter(this, isCancellationNeeded);
                    discountWriter.WriteDiscounts(database);
                    discountWriter.WriteBonuses(database);
                }
            }
        }

        protected virtual DictionaryWriter CreateDictionaryWriter(ExportToStoreHouse exportToStoreHouse)
        {
            return new DictionaryWriter(exportToStoreHouse);
        }

        protected virtual DiscountWriter CreateDiscountWriter(
            ExportToStoreHouse exportToStoreHouse,
            Func<bool> isCancellationNeeded)
        {
            return new DiscountWriter(exportToStoreHouse, sessionDatesMap, ordersList, new List<BonusInfo>(), isCancellationNeeded);
        }

        protected virtual PaymentWriter CreatePaymentWriter(
            ExportToStoreHouse exportToStoreHouse,
            string storeHouseExportDepartment,
            Dictionary<int, string> cashRegisterToDepartMap,
            Func<bool> isCancellationNeeded)
        {
            return new PaymentWriter(
                exportToStoreHouse,
                storeHouseExportDepartment,
                cashRegisterToDepartMap,
                transactionsMap,
                ordersList,
                saleEvents,
                sessionDatesMap,
                isCancellationNeeded);
        }

        public int GetOrderNum(OrderPaymentEvent ev)
        {
            return ExportManager.GetOrderNum(ev);
        }

        public int GetOrderNum(ItemSaleEvent saleEvent)
        {
            return ExportManager.GetOrderNum(saleEvent);
        }

        public long GetUserSifr(User user)
        {
            return user == null ? 0 : GetMappingIdOrLoacalId(user);
        }

        public long GetMappingIdOrLoacalId(PersistedEntity entity)
        {
            long brarovo6Id = mappingShExport.GetMappingIdForMenu(entity);
            return brarovo6Id > 0 ? brarovo6Id : entity.LocalId;
        }

        public long GetReasonsSifr(RemovalType type)
        {
            long result = 0;

            if (type == null)
            {
                var rt = EntityManager.INSTANCE.GetAllNotDeleted<RemovalType>().FirstOrDefault(rt1 => rt1.Account != null);
                if (rt != null)
                {
                    result = rt.LocalId;
                }
            }
            else
            {
                result = type.LocalId;
            }

            return result;
        }

        public long GetMappingIdForSale(PersistedEntity entity)
        {
            return mappingShExport.GetMappingIdForSale(entity);
        }

        public long GetMappingIdForMenu(PersistedEntity entity)
        {
            return mappingShExport.GetMappingIdForMenu(entity);
        }

        /// <summary>
        /// Выгружаемая номенклатура
        /// </summary>
        public IEnumerable<Product> GetExportibleProducts()
        {
            return MappingSH.GetExportibleProducts(mappingShExport.Mappings,mappingShExport.Conception);
        }

        /// <summary>
        /// Выгружаемые скидки
        /// </summary>
        public IEnumerable<DiscountType> GetExportibleDiscounts()
        {
            return mappingShExport.GetExportibleDiscounts().ToList();
        }

        /// <summary>
        /// Получение данных расчетов с заказами.
        /// </summary>
        /// <param name="dateFrom">Начало периода расчетов</param>
        /// <param name="dateTo">Окончание периода расчетов</param>
        /// <param name="onlyPlannedSales">Флаг, определяющий, что необходимо выбирать только запланированные заказы</param>
        /// <param name="cashRegisterToDepartMap">Словарь, отображающий кассы на подразделения</param>
        protected virtual void Prepare(DateTime? dateFrom, DateTime? dateTo, bool onlyPlannedSales, Dictionary<int, string> cashRegisterToDepartMap)
        {
            List<Guid> sessions = new List<Guid>();

            sessionDatesMap = new Dictionary<Guid, DateTime>();
            ordersList = new List<OrderPaymentEvent>();
            transactionsMap = new Dictionary<Guid, ICollection<OrderPaymentTransaction>>();
            saleEvents = new List<Brarovo.Data.ItemSaleEvent>();

            if (!dateFrom.HasValue)
            {
                dateFrom = DateTime.MinValue;
            }

            if (!dateTo.HasValue)
            {
                dateTo = DateTime.MaxValue;
            }

            var sessionsList =
                ServiceClientFactory.SessionsService.GetSessionsByOperDay(dateFrom.Value, dateTo.Value).CallSync();

            foreach (CafeSessionInfo session in sessionsList)
            {
                if (dateFrom.Value.Date > session.OperationDay.GetValueOrFakeDefault().Date ||
                    dateTo.Value.Date < session.OperationDay.GetValueOrFakeDefault().Date)
                {
                    continue;
                }

                if (cashRegisterToDepartMap != null && !cashRegisterToDepartMap.ContainsKey(session.CashNumber))
                {
                    continue;
                }

                sessions.Add(session.SessionId.GetValueOrFakeDefault());
                sessionDatesMap.Add(session.SessionId.GetValueOrFakeDefault(), session.OperationDay.GetValueOrFakeDefault());
            }

            if (sessions.Count == 0)
            {
                throw new BrarovoException(Brarovo.StoreHouseInterface.Properties.Resources.ExportToStoreHouseNoClosedShiftInTheSpecifiedDateRange);
            }

            Log.Info("Get sessions:");
            foreach(Guid sessionId in sessions)
            {
                Log.Info(sessionId.ToString());
            }
            Log.Info("CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime.Minutes: " +
                     CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime.Minutes);

            List<Guid> sessionList = new List<Guid>();

            for (int i = 0; i < sessions.Count; ++i)
            {
                if (sessionList.Count < 5 && i < sessions.Count - 1)
                {
                    sessionList.Add(sessions[i]);
                }
                else
                {
                    sessionList.Add(sessions[i]);

                    var orderPaymentEvents = ServiceClientFactory.EventsService.GetOrderPaymentEvents(sessionList, onlyPlannedSales);
                    ordersList.AddRange(orderPaymentEvents.CallSync());

                    var transactionsRes = ServiceClientFactory.EventsService.GetOrderPaymentTransactions(sessionList, onlyPlannedSales);
                    var transactions = transactionsRes.CallSync();

                    foreach (Guid id in transactions.Keys)
                    {
                        transactionsMap.Add(id, transactions[id].Where(IsNotClosedPrepay).ToList());
                    }

                    var saleEventRes = ServiceClientFactory.EventsService.GetItemSaleEventsBySessions(sessionList, onlyPlannedSales);
                    saleEvents.AddRange(saleEventRes.CallSync());

                    sessionList.Clear();
                }
            }

            if (ordersList.Count == 0)
            {
                throw new BrarovoException(Brarovo.StoreHouseInterface.Properties.Resources.ExportToStoreHouseNoPaymentOfSalesInformationCorrespondingToTheCondition);
            }

            var goodsDic = new Dictionary<Guid, OrderPaymentEvent>();

            foreach (OrderPaymentEvent ev in ordersList)
            {
                goodsDic.Add(ev.OrderId, ev);
            }

            var removingRecords = new List<ItemSaleEvent>();

            foreach (Brarovo.Data.ItemSaleEvent saleEvent in saleEvents)
            {
                if (saleEvent.DishAmount.GetValueOrFakeDefault() < 0)
                {
                    goodsDic[saleEvent.OrderId].OrderSum -= saleEvent.DishPrice.GetValueOrFakeDefault() * (100 - saleEvent.Discount.GetValueOrFakeDefault()) / 100;
                    if (0 == goodsDic[saleEvent.OrderId].OrderSum.GetValueOrFakeDefault())
                    {
                        ordersList.Remove(goodsDic[saleEvent.OrderId]);
                    }

                    foreach (Brarovo.Data.ItemSaleEvent innerSaleEvent in saleEvents)
                    {
                        if (!innerSaleEvent.Equals(saleEvent) && innerSaleEvent.OrderId == saleEvent.OrderId &&
                            innerSaleEvent.DishInfo.Id == saleEvent.DishInfo.Id &&
                            innerSaleEvent.DishAmount.GetValueOrFakeDefault() +
                            saleEvent.DishAmount.GetValueOrFakeDefault() == 0 &&
                            !removingRecords.Contains(innerSaleEvent))
                        {
                            removingRecords.Add(innerSaleEvent);
                            break;
                        }
                    }
                    removingRecords.Add(saleEvent);
                }
            }

            foreach (Brarovo.Data.ItemSaleEvent record in removingRecords)
            {
                saleEvents.Remove(record);
            }
        }

        private static bool IsNotClosedPrepay(OrderPaymentTransaction t)
        {
            return t.Type != TransactionType.PREPAY_CLOSED;
        }

        private void WriteSalesDbFromResources(List<string> salesFileNames, string storeHouseExportPath, bool addDbDictionaries)
        {
            if (addDbDictionaries)
            {
                salesFileNames.AddRange(new List<string>
                    {
                        "Common.DB", "Common.PX",
                        "Departs.DB", "Departs.PX", "Departs.XG0", "Departs.YG0",
                        "Money.DB", "Money.PX", "Money.XG0", "Money.YG0",
                        "Money_.DB", "Money_.PX",
                        "Reasons.DB", "Reasons.PX",
                        "Reasons_.DB", "Reasons_.PX"
                    });
            }

            WriteDbFromResources(storeHouseExportPath, salesFileNames);
        }

        private void WriteDbFromResources(string storeHouseExportPath, List<string> fileNames)
        {
            if (!storeHouseExportPath.EndsWith("\\"))
            {
                storeHouseExportPath += "\\";
            }

            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
                    database.Directory = storeHouseExportPath;

                    var tableNames = fileNames
                        .Where(fileName => Path.GetExtension(fileName) == ".DB")
                        .Select(Path.GetFileNameWithoutExtension);

                    foreach (string tableName in tableNames)
                    {
                        try
                        {
                            database.EmptyTable(tableName);
                        }
                        catch (Exception e)
                        {
                            Log.WarnFormat("Supressed error: {0}", e.Message);
                        }
                    }
                }
            }

            foreach (string fileName in fileNames)
            {
                string dbTablePath = storeHouseExportPath + fileName;

                if (File.Exists(dbTablePath))
                {
                    File.Delete(dbTablePath);
                }

                using (Stream readerStream = ExportManager.GetFile(fileName))
                {
                    int length = (int)readerStream.Length;
                    var sourceData = new byte[length];
                    readerStream.Read(sourceData, 0, length);

                    using (FileStream writerStream = File.Create(dbTablePath))
                    {
                        writerStream.Write(sourceData, 0, length);
                    }
                }
            }
        }

        public void ThrowExportFailed(object exportedObject, Exception e)
        {
            StringBuilder sb = new StringBuilder("Failed to export " + exportedObject.GetType().Name + " {");

            foreach (var property in exportedObject.GetType().GetProperties().Where(prop => prop.GetIndexParameters().Length == 0))
            {
                sb.Append(property.Name);
                sb.Append("=");
                try
                {
                    sb.Append(property.GetValue(exportedObject, null));
                }
                catch (Exception ex)
                {
                    sb.Append(ex);
                }

                sb.Append(", ");
            }

            sb.Append("}");

            throw new BrarovoException(sb.ToString(), e);
        }



        #region New methods


        public void ExportMenu(string exportPath,
                               Brarovo.Data.ExternalMenu menu,
                               bool treatModifierAsDish,
                               bool menuOnly)
        {
            ExportMenu(exportPath,
                       menu,
                       treatModifierAsDish,
                       menuOnly ? RKResourcesHelper.GetShortMenuList(true) : RKResourcesHelper.GetExtendedMenuList(true));
        }

        public void ExportMenu(string exportPath,
                               Brarovo.Data.ExternalMenu menu,
                               bool treatModifierAsDish,
                               IEnumerable<RKDbType> types)
        {
            List<RKDbType> typeList = types.ToList();

            WriteDbFromResources(exportPath, RKResourcesHelper.GetResourcesList(typeList), false);

            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
                    database.Directory = exportPath;

                    if (typeList.Contains(RKDbType.Money))
                    {
                        WritePaymentTypes(database, menu);
                    }

                    if (typeList.Contains(RKDbType.Reasons))
                    {
                        WriteDeleteReasons(database, menu);
                    }

                    if (typeList.Contains(RKDbType.Departs))
                    {
                        WriteDepartment(database, menu);
                    }

                    if (typeList.Contains(RKDbType.Categ))
                    {
                        WriteCategories(database, menu);
                    }

                    if (typeList.Contains(RKDbType.Menu))
                    {
                        WriteNomenclature(database, menu, treatModifierAsDish);
                    }

                    if (typeList.Contains(RKDbType.Modyfy))
                    {
                        WriteModifiers(database, menu);
                    }

                    if (typeList.Contains(RKDbType.Streams))
                    {
                        WriteCookingPlaceTypes(database, menu);
                    }
                }
            }
        }

        private void WriteDbFromResources(
            string storeHouseExportPath,
            Dictionary<string, List<string>> dbNamesAndFiles,
            bool rewriteOldDbFiles)
        {
            if (!storeHouseExportPath.EndsWith("\\"))
            {
                storeHouseExportPath += "\\";
            }

            using (var env = new DbiEnvironment(BDEPath))
            {
                env.Init();
                env.AddPassword(TablePassword);

                using (var database = new DbiDatabase(Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess))
                {
                    database.Directory = storeHouseExportPath;

                    foreach (KeyValuePair<string, List<string>> dbNamesAndFilesItem in dbNamesAndFiles)
                    {
                        bool needToCreateNewDBASE;

                        if (rewriteOldDbFiles)
                        {
                            needToCreateNewDBASE = true;
                        }
                        else
                        {
                            needToCreateNewDBASE = false;
                            foreach (string dbFileName in dbNamesAndFilesItem.Value)
                            {
                                string dbTablePath = Path.Combine(storeHouseExportPath, dbFileName);
                                if (!File.Exists(dbTablePath))
                                {
                                    needToCreateNewDBASE = true;
                                    break;
                                }
                            }

                            if (!needToCreateNewDBASE)
                            {
                                try
                                {
                                    database.EmptyTable(dbNamesAndFilesItem.Key);
                                }
                                catch (Exception e)
                                {
                                    Log.Error("Failed EmptyTable: " + dbNamesAndFilesItem.Key + ", exxeption: " +
                                                    e, e);
                                    throw;
                                }
                            }
                        }

                        if (needToCreateNewDBASE)
                        {
                            foreach (string fileName in dbNamesAndFilesItem.Value)
                            {
                                string dbTablePath = Path.Combine(storeHouseExportPath, fileName);

                                if (File.Exists(dbTablePath) && !ExportManager.NeedUpdateTable(dbNamesAndFilesItem.Key))
                                {
                                    File.Delete(dbTablePath);
                                }

                                if (!File.Exists(dbTablePath))
                                {
                                    using (Stream readerStream = ExportManager.GetFile(fileName))
                                    {
                                        int length = (int)readerStream.Length;
                                        var sourceData = new byte[length];
                                        readerStream.Read(sourceData, 0, length);

                                        using (FileStream writerStream = File.Create(dbTablePath))
                                        {
                                            writerStream.Write(sourceData, 0, length);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void WriteDeleteReasons(DbiDatabase db, ExternalMenu menu)
        {
            using (DbiCursor cursor =
                db.OpenTable(RecordCreatorsProvider.ReasonRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess,
                    Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                DefaultReasonRecord record = (DefaultReasonRecord)cursor.CreateRecord();

                foreach (ExternalRemovalType removalType in menu.RemovalTypes)
                {
                    if (removalType.Id <= 0)
                    {
                        throw new BrarovoException(string.Format(Brarovo.StoreHouseInterface.Properties.Resources.ExportToStoreHouseDeletionTypeIncludeInvalidUnloadCode,removalType.Name));
                    }

                    record.Initialize();
                    record.SetLocalId(removalType.Id);
                    record.SetName(removalType.Name);
                    record.SetUsed(removalType.IsWriteOff);
                    cursor.AppendRecord(record.Record);
                }
            }
        }

        internal void WriteCategories(DbiDatabase db, ExternalMenu menu)
        {
            using (DbiCursor categoryCursor = db.OpenTable(RecordCreatorsProvider.CategoryRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                DefaultCategoryRecord categoryRecord = (DefaultCategoryRecord)categoryCursor.CreateRecord();

                foreach (ExternalProductCategory productCategory in menu.ProductCategories)
                {
                    categoryRecord.Initialize();
                    categoryRecord.SetLocalId(productCategory.Id);
                    categoryRecord.SetName(productCategory.Name);
                    try
                    {
                        categoryCursor.AppendRecord(categoryRecord.Record);
                    }
                    catch (Exception e)
                    {
                        ThrowExportFailed(productCategory, e);
                    }
                }
            }
        }

        internal void WriteModifiers(DbiDatabase db, ExternalMenu menu)
        {
            using (DbiCursor cursor = db.OpenTable(RecordCreatorsProvider.ModifierRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            using (DbiCursor deletedModifierCursor = db.OpenTable(RecordCreatorsProvider.DeletedModifierRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                DefaultModifierRecord cursorRecord = (DefaultModifierRecord)cursor.CreateRecord();
                DefaultDeletedModifierRecord deletedCursorecord = (DefaultDeletedModifierRecord)deletedModifierCursor.CreateRecord();

                HashSet<ExternalMenuGroup> externMenuModiferGroups = new HashSet<ExternalMenuGroup>();

                foreach (var menuItem in menu.MenuItems)
                {
                    if (MenuItemTypeModifier == menuItem.Type &&
                        !menuItem.IncludedInMenu.GetValueOrFakeDefault())
                    {
                        if (menuItem.GroupId.GetValueOrFakeDefault() != 0 && !menuItem.Deleted.GetValueOrFakeDefault())
                        {
                            cursorRecord.Initialize();
                            cursorRecord.SetLocalId(menuItem.Id);
                            cursorRecord.SetName(menuItem.Name);
                            cursorRecord.SetParentId(menuItem.GroupId.HasValue
                                ? menuItem.GroupId.GetValueOrFakeDefault()
                                : 0);
                            cursorRecord.SetPrice(1);
                            cursorRecord.FillExtraParameters();

                            try
                            {
                                cursor.AppendRecord(cursorRecord.Record);
                            }
                            catch (Exception e)
                            {
                                ThrowExportFailed(menuItem, e);
                            }
                            var hostGroup = menu.MenuGroups.Find(group =>
                                group.Id == menuItem.GroupId.GetValueOrFakeDefault() &&
                                group.Type == MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id);
                            if (hostGroup != null)
                            {
                                externMenuModiferGroups.Add(hostGroup);
                            }
                        }
                        else
                        {
                            deletedCursorecord.Initialize();
                            deletedCursorecord.SetLocalId(menuItem.Id);
                            deletedCursorecord.SetName(menuItem.Name);
                            deletedCursorecord.SetParentId(menuItem.GroupId.HasValue
                                ? menuItem.GroupId.GetValueOrFakeDefault()
                                : 0);

                            try
                            {
                                deletedModifierCursor.AppendRecord(deletedCursorecord.Record);
                            }
                            catch (Exception e)
                            {
                                ThrowExportFailed(menuItem, e);
                            }
                        }
                    }
                }

                foreach (var menuGroup in externMenuModiferGroups)
                {
                    cursorRecord.Initialize();
                    cursorRecord.SetLocalId(menuGroup.Id);
                    cursorRecord.SetName(menuGroup.Name);
                    cursorRecord.SetParentId(0);
                    cursorRecord.SetPrice(0);
                    cursorRecord.FillExtraParameters();

                    try
                    {
                        cursor.AppendRecord(cursorRecord.Record);
                    }
                    catch (Exception e)
                    {
                        ThrowExportFailed(menuGroup, e);
                    }
                }
            }
        }

        internal void WriteNomenclature(DbiDatabase db, ExternalMenu menu, bool treatModifierAsDish)
        {
            using (DbiCursor cursor = db.OpenTable(RecordCreatorsProvider.MenuItemRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            using (DbiCursor deletedCursor = db.OpenTable(RecordCreatorsProvider.DeletedMenuItemRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                DefaultMenuItemRecord cursorRecord = (DefaultMenuItemRecord)cursor.CreateRecord();
                DefaultDeletedMenuItemRecord deletedRecord = (DefaultDeletedMenuItemRecord)deletedCursor.CreateRecord();

                foreach (ExternalMenuItem menuItem in menu.MenuItems)
                {
                    if (menuItem.Type == MenuItemTypeModifier && !treatModifierAsDish)
                    {
                        continue;
                    }

                    decimal itemLimitPrice = 0;
                    string itemTreeType = "F";
                    int modifiersGroupId = 0;

                    foreach (ExternalModifier modifier in menuItem.Modifiers)
                    {
                        List<ExternalMenuGroup> group = menu.MenuGroups.FindAll(modifierGroup => modifierGroup.Id == modifier.ModifierId && modifierGroup.Type == MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id);

                        if (group != null)
                        {
                            foreach (ExternalMenuGroup modifierGroup in group)
                            {
                                modifiersGroupId = modifierGroup.Id;

                                if (modifier.MinAmount.GetValueOrFakeDefault() > 0)
                                {
                                    itemTreeType = "L";
                                }

                                itemLimitPrice = modifier.MaxAmount.GetValueOrFakeDefault();

                                if (modifierGroup.Type == MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    string itemCode = String.Empty;

                    if (menuItem.FastCode != null)
                    {
                        itemCode = menuItem.FastCode.Substring(0,
                            Math.Min(menuItem.FastCode.Length, 4));
                    }

                    while (itemCode.Length < 4)
                    {
                        itemCode = " " + itemCode;
                    }

                    if (!menuItem.Deleted.GetValueOrFakeDefault())
                    {
                        cursorRecord.Initialize();
                        cursorRecord.SetLocalId(menuItem.Id);
                        cursorRecord.SetName(menuItem.Name);
                        cursorRecord.SetPrice(menuItem.Price.GetValueOrFakeDefault());
                        cursorRecord.SetCode(itemCode);
                        cursorRecord.SetTreeType(itemTreeType);
                        cursorRecord.SetLimitPrice(itemLimitPrice);
                        cursorRecord.SetCategoryId(menuItem.CategoryId.HasValue
                            ? menuItem.CategoryId.GetValueOrFakeDefault()
                            : 0);
                        cursorRecord.SetParentId(menuItem.GroupId.HasValue ? menuItem.GroupId.GetValueOrFakeDefault() : 0);
                        cursorRecord.SetModifiersGroupId(modifiersGroupId);
                        cursorRecord.SetLack(!menuItem.IncludedInMenu.GetValueOrFakeDefault());
                        cursorRecord.SetAltName(null);
                        cursorRecord.SetCntPrice(1);
                        cursorRecord.SetStream(menuItem.CookingPlaceTypeId.GetValueOrFakeDefault());
                        cursorRecord.SetBarcode(menuItem.DefaultBarcode);
                        cursorRecord.FillExtraParameters();

                        try
                        {
                            cursor.AppendRecord(cursorRecord.Record);
                        }
                        catch (Exception e)
                        {
                            ThrowExportFailed(menuItem, e);
                        }
                    }
                    else
                    {
                        deletedRecord.Initialize();
                        deletedRecord.SetLocalId(menuItem.Id);
                        deletedRecord.SetName(menuItem.Name);
                        deletedRecord.SetCode(itemCode);
                        deletedRecord.SetCategoryId(menuItem.CategoryId.HasValue
                            ? menuItem.CategoryId.GetValueOrFakeDefault()
                            : 0);
                        deletedRecord.SetParentId(menuItem.GroupId.HasValue
                            ? menuItem.GroupId.GetValueOrFakeDefault()
                            : 0);

                        try
                        {
                            deletedCursor.AppendRecord(deletedRecord.Record);
                        }
                        catch (Exception e)
                        {
                            ThrowExportFailed(menuItem, e);
                        }
                    }
                }

                foreach (ExternalMenuGroup menuGroup in menu.MenuGroups)
                {
                    if (MenuGroupTypeModifiers == menuGroup.Type && !treatModifierAsDish)
                    {
                        continue;
                    }

                    if (menuGroup.Id == 0)
                    {
                        continue;
                    }

                    string groupCode = "   0";

                    if (menuGroup.FastCode != null)
                    {
                        groupCode = menuGroup.FastCode.Substring(0,
                            Math.Min(menuGroup.FastCode.Length, 4));
                    }

                    while (groupCode.Length < 4)
                    {
                        groupCode = " " + groupCode;
                    }

                    cursorRecord.Initialize();
                    cursorRecord.SetLocalId(menuGroup.Id);
                    cursorRecord.SetName(menuGroup.Name);
                    cursorRecord.SetPrice(0.0m);
                    cursorRecord.SetCode(groupCode);
                    cursorRecord.SetTreeType("T");
                    cursorRecord.SetCategoryId(0);
                    cursorRecord.SetParentId(menuGroup.ParentId.HasValue ? menuGroup.ParentId.GetValueOrFakeDefault() : 0);
                    cursorRecord.SetModifiersGroupId(0);
                    cursorRecord.SetCntPrice(0);
                    cursorRecord.SetLimitPrice(0);
                    cursorRecord.SetLack(false);
                    cursorRecord.SetStream(0);
                    cursorRecord.FillExtraParameters();

                    try
                    {
                        cursor.AppendRecord(cursorRecord.Record);
                    }
                    catch (Exception e)
                    {
                        ThrowExportFailed(menuGroup, e);
                    }
                }
            }
        }

        internal void WriteDepartment(DbiDatabase db, ExternalMenu menu)
        {
            using (DbiCursor cursor = db.OpenTable(RecordCreatorsProvider.DepartmentRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                DefaultDepartmentRecord cursorRecord = (DefaultDepartmentRecord)cursor.CreateRecord();

                cursorRecord.SetID(menu.DepartmentId ?? "1");
                cursorRecord.SetDeleted(false);
                cursorRecord.SetName(menu.DepartmentId ?? string.Empty);

                cursor.AppendRecord(cursorRecord.Record);
            }
        }

        private void WriteCookingPlaceTypes(DbiDatabase db, ExternalMenu menu)
        {
            using (DbiCursor cursor = db.OpenTable("Streams", Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                RecordStream cursorRecord = (RecordStream)cursor.CreateRecord();

                foreach (ExternalCookingPlace cookingPlace in menu.CookingPlaces)
                {
                    cursorRecord.Initialize();
                    cursorRecord.LocalId = cookingPlace.Id;
                    cursorRecord.SetName(cookingPlace.Name);
                    cursorRecord.SetOrd(cookingPlace.Id);
                    cursor.AppendRecord(cursorRecord.Record);
                }
            }
        }

        internal void WritePaymentTypes(DbiDatabase db, ExternalMenu menu)
        {
            var moneyGroupToParentMap = new Dictionary<int, int>
                    {
                        { 1, 1 },
                        { 2, 2 },
                        { 3, 3 },
                        { 4, 3000 }
                    };

            DbiCursor cursor = db.OpenTable(new DefaultMoneyRecordCreator().TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect);
            using (cursor)
            {
                DefaultMoneyRecord cursorRecord = (DefaultMoneyRecord)cursor.CreateRecord();
                var exportedMenuPaymentTypes = new Dictionary<int, ExternalPaymentType>();

                foreach (ExternalPaymentType paymentType in menu.PaymentTypes)
                {
                    if (moneyGroupToParentMap.ContainsValue(paymentType.Id))
                    {
                        throw new BrarovoException(string.Format(Brarovo.StoreHouseInterface.Properties.Resources.ExportToStoreHousePaymentTypeIncludePayTypeGroupUnloadCode, paymentType.Name));
                    }

                    if (exportedMenuPaymentTypes.ContainsKey(paymentType.Id))
                    {
                        throw new BrarovoException(Brarovo.StoreHouseInterface.Properties.Resources.ExportToStoreHouseOneOrMorePaymentTypeIncludeDuplicateUnloadCodes);
                    }

                    cursorRecord.Initialize();
                    cursorRecord.LocalId = paymentType.Id;
                    cursorRecord.Tip = (short)paymentType.PaymentTypeGroup;
                    cursorRecord.SetExchangeRate(1.0m);
                    cursorRecord.SetDiscount(0.0m);
                    cursorRecord.SetParentId(moneyGroupToParentMap[paymentType.PaymentTypeGroup]);
                    cursorRecord.SetFlags((short)(1 == paymentType.PaymentTypeGroup ? 263 : 256));
                    cursorRecord.SetRefer(0);
                    cursorRecord.SetTree(0);
                    cursorRecord.SetAccess(0);
                    cursorRecord.SetName(paymentType.Name);

                    cursor.AppendRecord(cursorRecord.Record);
                    exportedMenuPaymentTypes[paymentType.Id] = paymentType;
                }
            }
        }

        #endregion
    }
}
