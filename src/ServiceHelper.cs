/*
 * Keeps the app's service provider in a static property, so code that is not built by constructor
 * injection can resolve services; Initialize must run first.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace StudyPlanner
{
	public static class ServiceHelper
	{   
        public static IServiceProvider Services { get; private set; }
        public static void Initialize(IServiceProvider serviceProvider) => Services = serviceProvider;


        /// <summary>
        /// Returns null for a type that has no registration.
        /// </summary>
        public static T GetService<T>() => Services.GetService<T>();
    }
}
