/*
 * Declares a step that brings the database from its stored version up to a target version.
 */
namespace Obmevan.SmartSuite.Database.Interfaces
{
  public interface IDatabaseUpdateService
  {
    bool Update(int dbVersion, int appropriateDbVersion);
  }
}
