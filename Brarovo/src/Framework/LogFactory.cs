/*
 * Hands out log4net loggers by type, passing each request straight to LogManager.
 */
using System;
using log4net;

namespace Brarovo.Framework.Common
{
    public class LogFactory
    {
        public static readonly LogFactory Instance = new LogFactory();

        public ILog GetLogger(Type type)
        {
            return LogManager.GetLogger(type);
        }
    }
}
