/*
 * Test doubles for the host. RecordingLog stores each log call as a (Level, Message, Exception)
 * tuple in call order, with a null exception for the overloads without one, so tests can compare
 * entries by tuple equality. HostOperations stands in for the operation service and answers as its
 * own terminal, terminals group and restaurant.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;

namespace Plugin.Tests
{
    public sealed class RecordingLog : ILog
    {
        public List<(string Level, string Message, Exception Exception)> Entries { get; } = new();

        public void Info(string message) => Entries.Add(("Info", message, null));
        public void Warn(string message) => Entries.Add(("Warn", message, null));
        public void Error(string message) => Entries.Add(("Error", message, null));
        public void Error(string message, Exception exception) => Entries.Add(("Error", message, exception));
    }

    // Serves as its own terminal, terminals group and restaurant; a null Name means the host has none.
    public sealed class HostOperations : IOperationService, ITerminal, ITerminalsGroup, IRestaurant
    {
        public string Name { get; init; }
        public Exception Failure { get; init; }
        /// <summary>
        /// A fresh Guid per instance; DepartmentId reuses it.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string DepartmentCode => Name;
        public string CompanyName => Name;
        public Guid DepartmentId => Id;

        /// <summary>
        /// Failure is checked first, so a set Failure throws even when Name is null. The group and
        /// restaurant getters ignore Failure.
        /// </summary>
        public ITerminal GetHostTerminal() => Failure != null ? throw Failure : Name == null ? null : this;
        public ITerminalsGroup GetHostTerminalsGroup() => Name == null ? null : this;
        public IRestaurant GetHostRestaurant() => Name == null ? null : this;
    }
}
