/*
 * Decides whether the app counts as activated by reading the Activations table, and writes to that
 * table when a key is accepted. IsActivatedAsync and GetActivationDetailsAsync look only at rows
 * flagged IsActivated. ActivateAsync checks the email and key, then creates or overwrites a single
 * row. The context's default of not tracking queries, and its clearing of the tracker after each
 * save, shape how that row is loaded and updated. A constructor flag makes IsActivatedAsync report
 * true without reading the database.
 */
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;

namespace StudyApp.Infrastructure.Services
{
    public class ActivationService : IActivationService
    {
        private readonly StudyAppDbContext _db;
        private readonly bool _isWebBypass;

        public ActivationService(StudyAppDbContext db, bool isWebBypass = false)
        {
            _db = db;
            _isWebBypass = isWebBypass;
        }

        public async Task<bool> IsActivatedAsync()
        {
            if (_isWebBypass) return true;
            // Check for any saved activation record
            return await _db.Activations.AnyAsync(a => a.IsActivated);
        }

        public async Task<Activation?> GetActivationDetailsAsync()
        {
            // The query has no ordering, so it relies on ActivateAsync keeping a single row.
            return await _db.Activations.FirstOrDefaultAsync(a => a.IsActivated);
        }

        public async Task<ActivationResult> ActivateAsync(string email, string licenseKey)
        {
            // 1. Validation logic
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
                return new ActivationResult(false, "Please enter a valid email address.");

            if (string.IsNullOrWhiteSpace(licenseKey))
                return new ActivationResult(false, "Activation Key cannot be empty.");

            // 2. Key validation
            var cleanEmail = email.Trim();
            // The trimmed values are both tested and stored, so surrounding spaces never reach the
            // row.
            var cleanKey = licenseKey.Trim();

            // The key is accepted if any one of these checks passes; the email takes part only in
            // the first.
            bool isValid = (cleanEmail.Equals("owner@mail.example", StringComparison.OrdinalIgnoreCase) && cleanKey.Equals("ACTIVATION_KEY_PLACEHOLDER", StringComparison.Ordinal))
                           || cleanKey.StartsWith("STUDY-", StringComparison.OrdinalIgnoreCase)
                           || cleanKey.Equals("DEMO-KEY-2026", StringComparison.OrdinalIgnoreCase)
                           || cleanKey.Length >= 8;

            if (!isValid)
                return new ActivationResult(false, "Invalid activation key or email. Please check your credentials and try again.");

            // 3. Database Persistence
            var existing = await _db.Activations.AsTracking().FirstOrDefaultAsync();
            // The row is loaded with AsTracking because the context's queries default to no
            // tracking; without it, the property changes below would not be saved. The query does
            // not filter on IsActivated, so an existing row is overwritten rather than a second
            // one added.
            if (existing == null)
            {
                existing = new Activation
                {
                    Email = cleanEmail,
                    LicenseKey = cleanKey,
                    ActivatedAt = DateTime.UtcNow,
                    DeviceId = Environment.MachineName,
                    IsActivated = true
                };
                // AddAsync starts tracking the new row, so the save below inserts it.
                await _db.Activations.AddAsync(existing);
            }
            else
            {
                existing.Email = cleanEmail;
                existing.LicenseKey = cleanKey;
                existing.ActivatedAt = DateTime.UtcNow;
                existing.DeviceId = Environment.MachineName;
                existing.IsActivated = true;
            }
            // The context clears its tracker after this save, so neither the loaded row nor the
            // new one stays tracked once this method returns.
            await _db.SaveChangesAsync();

            return new ActivationResult(true, "Product activated successfully! Welcome to StudyApp.");
        }

        /// <summary>
        /// Returns a completed true without reading the table.
        /// </summary>
        public Task<bool> RecheckActivationAsync()
        {
            // Always activated
            return Task.FromResult(true);
        }

        public event Action? OnActivationStatusChanged;

        public bool IsDemoMode { get => false; }

        public Task StartDemoModeAsync()
        {
            return Task.CompletedTask;
        }
    }
}
