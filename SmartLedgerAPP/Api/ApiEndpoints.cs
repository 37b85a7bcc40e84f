/*
 * Gathers the server routes into static read-only strings, grouped by feature, so callers such as
 * the login view model pass a property instead of a literal. Each value is a relative path with no
 * leading slash, so an HttpClient resolves it against its BaseAddress. Most entity groups share
 * the same Create, GetAll, getAllPaginated, GetById, Update and Delete set, and a few add
 * GetNextCode, lookup or workflow routes.
 */
namespace SmartLedgerAPP.Api;

/// <summary>
/// The class is not static but has only static members and no instance state; each get-only auto
/// property is set once when the type initializes and cannot be reassigned at run time.
/// </summary>
public class ApiEndpoints
{
    // Auth
    public static string Login { get; } = "api/auth/login";
    public static string ForgotPassword { get; } = "api/auth/forgotPassword";
    /// <summary>
    /// ResetForgotPassword and ResetLoginPassword are distinct routes; this one's segment starts
    /// with a capital R while ForgotPassword's starts lowercase, and the strings are sent exactly
    /// as written.
    /// </summary>
    public static string ResetForgotPassword { get; } = "api/auth/ResetforgotPassword";
    public static string ResetLoginPassword { get; } = "api/auth/ResetLoginPassword";
    /// <summary>
    /// The property is named ReadToken but the route segment is validate, so search by property
    /// name when tracing callers and by path when matching the server.
    /// </summary>
    public static string ReadToken { get; } = "api/auth/validate";

    // Serial
    public static string SerialGetNextCode { get; } = "api/serialtracker/GetNextCode";

    // Category
    public static string CategoryGetNextCode { get; } = "api/category/GetNextCode";
    /// <summary>
    /// Casing follows each group: auth, serialtracker, category, position and rawmaterial use
    /// lowercase controller segments while the other groups use PascalCase ones, so a new entry
    /// should copy the casing of its own group.
    /// </summary>
    public static string CreateCategory { get; } = "api/category/create";
    public static string GetAllCategories { get; } = "api/category/getAll";
    /// <summary>
    /// None of these strings carries a page number, size or id placeholder, so those values have to
    /// travel elsewhere in the request.
    /// </summary>
    public static string GetCategoriesPaginated { get; } = "api/category/getAllPaginated";
    public static string GetCategoryById { get; } = "api/category/getById";
    public static string UpdateCategory { get; } = "api/category/update";
    public static string DeleteCategory { get; } = "api/category/delete";

    // Position
    public static string CreatePosition { get; } = "api/position/create";
    public static string GetAllPositions { get; } = "api/position/getAll";
    public static string GetPositionsPaginated { get; } = "api/position/getAllPaginated";
    public static string GetPositionById { get; } = "api/position/getById";
    public static string UpdatePosition { get; } = "api/position/update";
    public static string DeletePosition { get; } = "api/position/delete";

    // Exchange Rate
    public static string CreateExchangeRate { get; } = "api/ExchangeRate/Create";
    public static string GetAllExchangeRates { get; } = "api/ExchangeRate/GetAll";
    /// <summary>
    /// ExchangeRate mixes PascalCase actions with a lowercase getAllPaginated, the same pattern
    /// most PascalCase groups use for their paginated route.
    /// </summary>
    public static string GetExchangeRatesPaginated { get; } = "api/ExchangeRate/getAllPaginated";
    public static string GetExchangeRateById { get; } = "api/ExchangeRate/GetById";
    public static string UpdateExchangeRate { get; } = "api/ExchangeRate/Update";
    public static string DeleteExchangeRate { get; } = "api/ExchangeRate/Delete";

    // RawMaterial
    public static string RawMaterialGetNextCode { get; } = "api/rawmaterial/GetNextCode";
    /// <summary>
    /// Like Category, RawMaterial has a GetNextCode route beside its CRUD set, and the serial
    /// tracker group exposes the same action name under its own controller.
    /// </summary>
    public static string CreateRawMaterial { get; } = "api/rawmaterial/create";
    public static string GetAllRawMaterials { get; } = "api/rawmaterial/getAll";
    public static string GetRawMaterialsPaginated { get; } = "api/rawmaterial/getAllPaginated";
    public static string GetRawMaterialById { get; } = "api/rawmaterial/getById";
    public static string UpdateRawMaterial { get; } = "api/rawmaterial/update";
    public static string DeleteRawMaterial { get; } = "api/rawmaterial/delete";

    // TownshipList
    public static string CreateTownshipList { get; } = "api/TownshipList/Create";
    public static string GetAllTownshipLists { get; } = "api/TownshipList/GetAll";
    public static string GetTownshipListsPaginated { get; } = "api/TownshipList/getAllPaginated";
    public static string GetTownshipListById { get; } = "api/TownshipList/GetById";
    public static string UpdateTownshipList { get; } = "api/TownshipList/Update";
    public static string DeleteTownshipList { get; } = "api/TownshipList/Delete";

    // PurifiedWaterProduct
    public static string CreatePurifiedWaterProduct { get; } = "api/PurifiedWaterProduct/Create";
    public static string GetAllPurifiedWaterProducts { get; } = "api/PurifiedWaterProduct/GetAll";
    public static string GetPurifiedWaterProductsPaginated { get; } = "api/PurifiedWaterProduct/getAllPaginated";
    public static string GetPurifiedWaterProductById { get; } = "api/PurifiedWaterProduct/GetById";
    public static string UpdatePurifiedWaterProduct { get; } = "api/PurifiedWaterProduct/Update";
    public static string DeletePurifiedWaterProduct { get; } = "api/PurifiedWaterProduct/Delete";
    /// <summary>
    /// PurifiedWaterProduct and ProductUnit add a lookup route that is separate from GetAll.
    /// </summary>
    public static string GetPurifiedWaterProductLookup { get; } = "api/PurifiedWaterProduct/lookup";

    // ProductUnit
    public static string CreateProductUnit { get; } = "api/ProductUnits/Create";
    /// <summary>
    /// The property names say ProductUnit, but the controller segment is the plural ProductUnits.
    /// </summary>
    public static string GetAllProductUnits { get; } = "api/ProductUnits/GetAll";
    public static string GetProductUnitsPaginated { get; } = "api/ProductUnits/getAllPaginated";
    public static string GetProductUnitById { get; } = "api/ProductUnits/GetById";
    public static string UpdateProductUnit { get; } = "api/ProductUnits/Update";
    public static string DeleteProductUnit { get; } = "api/ProductUnits/Delete";
    public static string GetProductUnitLookup { get; } = "api/ProductUnits/lookup";

    // PricingTerm
    public static string CreatePricingTerm { get; } = "api/PricingTerm/Create";
    public static string GetAllPricingTerms { get; } = "api/PricingTerm/GetAll";
    public static string GetPricingTermsPaginated { get; } = "api/PricingTerm/getAllPaginated";
    public static string GetPricingTermById { get; } = "api/PricingTerm/GetById";
    public static string UpdatePricingTerm { get; } = "api/PricingTerm/Update";
    public static string DeletePricingTerm { get; } = "api/PricingTerm/Delete";

    // AttendanceBonusSetting
    public static string CreateAttendanceBonusSetting { get; } = "api/AttendanceBonusSetting/Create";
    /// <summary>
    /// AttendanceBonusSetting has no paginated route and lists its members in a different order;
    /// GetAll is its only list route here.
    /// </summary>
    public static string UpdateAttendanceBonusSetting { get; } = "api/AttendanceBonusSetting/Update";
    public static string GetAttendanceBonusSettingById { get; } = "api/AttendanceBonusSetting/GetById";
    public static string GetAllAttendanceBonusSettings { get; } = "api/AttendanceBonusSetting/GetAll";
    public static string DeleteAttendanceBonusSetting { get; } = "api/AttendanceBonusSetting/Delete";

    // Staff
    public static string GetStaffLookup { get; } = "api/StaffLookup/lookup";
    /// <summary>
    /// GetStaffLookup sits in the Staff group but targets a separate StaffLookup controller, so
    /// changing the Staff prefix does not move it.
    /// </summary>
    public static string CreateStaff { get; } = "api/Staff/Create";
    public static string GetAllStaff { get; } = "api/Staff/GetAll";
    public static string GetStaffPaginated { get; } = "api/Staff/getAllPaginated";
    public static string GetStaffById { get; } = "api/Staff/GetById";
    public static string UpdateStaff { get; } = "api/Staff/Update";
    public static string DeleteStaff { get; } = "api/Staff/Delete";

    // StaffJobHistory
    public static string CreateStaffJobHistory { get; } = "api/StaffJobHistory/Create";
    public static string GetAllStaffJobHistories { get; } = "api/StaffJobHistory/GetAll";
    public static string GetStaffJobHistoriesPaginated { get; } = "api/StaffJobHistory/getAllPaginated";
    public static string GetStaffJobHistoryById { get; } = "api/StaffJobHistory/GetById";
    public static string UpdateStaffJobHistory { get; } = "api/StaffJobHistory/Update";
    public static string DeleteStaffJobHistory { get; } = "api/StaffJobHistory/Delete";
    /// <summary>
    /// GetStaffSummaries also appears under StaffBenefitDeduction; the two properties point at
    /// different controllers and cannot be swapped.
    /// </summary>
    public static string GetStaffJobHistoryStaffSummaries { get; } = "api/StaffJobHistory/GetStaffSummaries";

    // StaffSalaryAdvance
    public static string CreateStaffSalaryAdvance { get; } = "api/StaffSalaryAdvance/Create";
    public static string GetAllStaffSalaryAdvances { get; } = "api/StaffSalaryAdvance/GetAll";
    public static string GetStaffSalaryAdvancesPaginated { get; } = "api/StaffSalaryAdvance/getAllPaginated";
    public static string GetStaffSalaryAdvanceById { get; } = "api/StaffSalaryAdvance/GetById";
    public static string UpdateStaffSalaryAdvance { get; } = "api/StaffSalaryAdvance/Update";
    public static string DeleteStaffSalaryAdvance { get; } = "api/StaffSalaryAdvance/Delete";

    // Staff Attendance
    public static string GetStaffAttendanceWeeklyGrid { get; } = "api/StaffAttendance/GetWeeklyGrid";
    /// <summary>
    /// Staff attendance has no CRUD set; its routes serve a weekly grid, a monthly payroll view,
    /// marking attendance and one staff member's detail.
    /// </summary>
    public static string GetStaffAttendanceMonthlyPayroll { get; } = "api/StaffAttendance/GetMonthlyPayroll";
    public static string MarkStaffAttendance { get; } = "api/StaffAttendance/Mark";
    public static string GetStaffAttendanceDetail { get; } = "api/StaffAttendance/GetStaffDetail";

    // StaffBenefitDeduction
    public static string CreateStaffBenefitDeduction { get; } = "api/StaffBenefitDeduction/Create";
    public static string UpdateStaffBenefitDeduction { get; } = "api/StaffBenefitDeduction/Update";
    public static string DeleteStaffBenefitDeduction { get; } = "api/StaffBenefitDeduction/Delete";
    public static string GetStaffBenefitDeductionLines { get; } = "api/StaffBenefitDeduction/GetLines";
    /// <summary>
    /// StaffBenefitDeduction has no GetAll or paging; its reads are GetLines, GetStaffSummaries and
    /// GetTotals, and settling a staff member is a separate action.
    /// </summary>
    public static string GetStaffBenefitDeductionStaffSummaries { get; } = "api/StaffBenefitDeduction/GetStaffSummaries";
    public static string GetStaffBenefitDeductionTotals { get; } = "api/StaffBenefitDeduction/GetTotals";
    public static string SettleStaffBenefitDeduction { get; } = "api/StaffBenefitDeduction/SettleStaff";

    // Salary Payout
    public static string GetSalaryPayoutListPaginated { get; } = "api/SalaryPayout/GetAllPaginated";
    /// <summary>
    /// SalaryPayout's paginated action is GetAllPaginated with a capital G, unlike the
    /// getAllPaginated used by every other group.
    /// </summary>
    public static string GetSalaryPayoutDetail { get; } = "api/SalaryPayout/GetDetail";
    public static string CalculateSalaryPayout { get; } = "api/SalaryPayout/Calculate";
    public static string PayOutSalaryPayout { get; } = "api/SalaryPayout/PayOut";
}
