/*
 * Keeps monthly attendance bonus rules in AttendanceBonusSettings and labels each rule against the
 * current month, taken from CurrentMyanmarDateTime. Every read skips DelFg rows. Create and Update
 * first move EffectiveMonth to day 1 of its month, then ask FindSameMonth for another live rule in
 * that month, so only one live rule per month gets through this service. Delete sets DelFg and
 * ModifiedDate and keeps the row, so a deleted rule's month is open for a new rule. Entities and
 * models are mapped with Mapster, and each outcome is wrapped in a Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Database.AppDbContextModels;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

/// <summary>
/// One live rule per EffectiveMonth; deletes are soft.
/// </summary>
public class AttendanceBonusSettingService : IAttendanceBonusSettingService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public AttendanceBonusSettingService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    /// <summary>
    /// Newest month first. The rule in force for the current month is InForce, later ones Upcoming,
    /// earlier ones Superseded.
    /// </summary>
    public async Task<Result<List<AttendanceBonusSettingResponseModel>>> GetAllAsync()
    {
        var rules = await _context.AttendanceBonusSettings
            .Where(x => !x.DelFg)
            .OrderByDescending(x => x.EffectiveMonth)
            .ToListAsync();

        var today = DateOnly.FromDateTime(_baseService.CurrentMyanmarDateTime);
        // This is day 1 of today's month, the same form Create and Update store, so month
        // comparisons are exact. A date on the 17th becomes the 1st.
        var currentMonth = new DateOnly(today.Year, today.Month, 1);
        // With newest first, the first rule at or before currentMonth is the one in force. It is
        // null when the list is empty or every rule lies in the future.
        var inForce = rules.FirstOrDefault(x => x.EffectiveMonth <= currentMonth);

        var responseList = rules.Adapt<List<AttendanceBonusSettingResponseModel>>();
        foreach (var response in responseList)
        {
            // Rules for months M+1, M and M-2, with M current, give Upcoming, InForce and
            // Superseded. Without a rule for M, the M-2 rule becomes InForce. Matching is by Id
            // because the responses are new mapped objects.
            response.Status = response.EffectiveMonth > currentMonth ? AttendanceBonusSettingResponseModel.Upcoming
                : response.Id == inForce?.Id ? AttendanceBonusSettingResponseModel.InForce
                : AttendanceBonusSettingResponseModel.Superseded;
        }

        return Result<List<AttendanceBonusSettingResponseModel>>.Success(responseList, "Success");
    }

    public async Task<Result<AttendanceBonusSettingResponseModel>> GetByIdAsync(int id)
    {
        var item = await _context.AttendanceBonusSettings.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<AttendanceBonusSettingResponseModel>.NotFoundError("{0} is not found.".Format("Attendance Bonus Setting"), null);

        return Result<AttendanceBonusSettingResponseModel>.Success(item.Adapt<AttendanceBonusSettingResponseModel>(), "Success");
    }

    public async Task<Result<AttendanceBonusSettingResponseModel>> CreateAsync(AttendanceBonusSettingRequestModel request)
    {
        // Moving to day 1 lets the equality test in FindSameMonth catch any other date in the same
        // month.
        request.EffectiveMonth = new DateOnly(request.EffectiveMonth.Year, request.EffectiveMonth.Month, 1);
        var existing = await FindSameMonth(request);
        // The duplicate's Data is the existing rule, so the form can offer to open it.
        if (existing != null)
            return Result<AttendanceBonusSettingResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Attendance bonus rule for this month"), existing.Adapt<AttendanceBonusSettingResponseModel>());

        var item = request.Adapt<AttendanceBonusSetting>();
        item.CreatedDate = _baseService.CurrentMyanmarDateTime;
        // Forced to false, so a newly created rule is always live, whatever the payload carried.
        item.DelFg = false;

        await _context.AttendanceBonusSettings.AddAsync(item);
        await _context.SaveChangesAsync();

        return Result<AttendanceBonusSettingResponseModel>.Success(item.Adapt<AttendanceBonusSettingResponseModel>(), "{0} is created successfully.".Format("Attendance Bonus Setting"));
    }

    public async Task<Result<AttendanceBonusSettingResponseModel>> UpdateAsync(AttendanceBonusSettingRequestModel request)
    {
        request.EffectiveMonth = new DateOnly(request.EffectiveMonth.Year, request.EffectiveMonth.Month, 1);
        // The target is checked before the month clash, so an unknown or deleted Id gets NotFound
        // rather than Duplicate.
        var item = await _context.AttendanceBonusSettings.FirstOrDefaultAsync(x => x.Id == request.Id && !x.DelFg);
        if (item == null)
            return Result<AttendanceBonusSettingResponseModel>.NotFoundError("{0} is not found.".Format("Attendance Bonus Setting"), null);

        // The rule's own Id is excluded, so saving with its month unchanged passes. Moving it to a
        // month that another live rule holds fails, and that rule is returned as Data.
        var existing = await FindSameMonth(request);
        if (existing != null)
            return Result<AttendanceBonusSettingResponseModel>.DuplicateRecordError("{0} is already existed.".Format("Attendance bonus rule for this month"), existing.Adapt<AttendanceBonusSettingResponseModel>());

        // Copies the request onto the tracked entity, so SaveChangesAsync writes the changes.
        request.Adapt(item);
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        await _context.SaveChangesAsync();

        return Result<AttendanceBonusSettingResponseModel>.Success(item.Adapt<AttendanceBonusSettingResponseModel>(), "{0} is updated successfully.".Format("Attendance Bonus Setting"));
    }

    public async Task<Result<AttendanceBonusSettingResponseModel>> DeleteAsync(int id)
    {
        var item = await _context.AttendanceBonusSettings.FirstOrDefaultAsync(x => x.Id == id && !x.DelFg);
        if (item == null)
            return Result<AttendanceBonusSettingResponseModel>.NotFoundError("{0} is not found.".Format("Attendance Bonus Setting"), null);

        // Soft delete: the row stays, but every query here filters DelFg, so the rule stops
        // appearing and its month is free again.
        item.ModifiedDate = _baseService.CurrentMyanmarDateTime;
        item.DelFg = true;
        await _context.SaveChangesAsync();

        return Result<AttendanceBonusSettingResponseModel>.Success("{0} is deleted successfully.".Format("Attendance Bonus Setting"));
    }

    /// <summary>
    /// The live rule of the same EffectiveMonth other than the request's own.
    /// </summary>
    private Task<AttendanceBonusSetting?> FindSameMonth(AttendanceBonusSettingRequestModel request) =>
        _context.AttendanceBonusSettings.FirstOrDefaultAsync(x => !x.DelFg && x.EffectiveMonth == request.EffectiveMonth && x.Id != request.Id);
}
