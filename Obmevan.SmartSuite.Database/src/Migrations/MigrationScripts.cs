/*
 * Keeps a registry of versioned SQL commands and selects the ones needed to move a database
 * between two schema versions. The constructor adds the commands in order. GetRequiredScripts
 * filters them by version range and keeps that order, so the commands for one version come out in
 * the order they were added.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Obmevan.SmartSuite.Database.Migrations
{
  public class MigrationScripts
  {
    private readonly List<UpdateScript> _updates;

    public MigrationScripts(int currentDbVersion, SQLiteConnection connection)
    {
      _updates = new List<UpdateScript>();
      _updates.Add(MakeUpdateScript(4, "ALTER TABLE Folder ADD COLUMN Longitude INTEGER"));
      _updates.Add(MakeUpdateScript(4, "ALTER TABLE Folder ADD COLUMN Latitude INTEGER"));
      _updates.Add(MakeUpdateScript(4, "ALTER TABLE Folder ADD COLUMN IsDocumentDataDownloaded INTEGER"));
    }

    public List<string> GetRequiredScripts(int currentDbVersion, int versionToUpdate)
    {
      // The range excludes the current version and includes the target. Going from 3 to 4 returns
      // the three Folder column additions, going from 4 to 4 returns an empty list, and so does
      // any case where the target is below the current version.
      return _updates.Where(x => x.Version > currentDbVersion && x.Version <= versionToUpdate).Select(x => x.Command).ToList();
    }

    private static UpdateScript MakeUpdateScript(int version, string command)
    {
      return new UpdateScript(version, command);
    }
  }

  /// <summary>
  /// An immutable pairing of the schema version a command belongs to with its SQL text.
  /// </summary>
  public class UpdateScript
  {
    public int Version { get; }
    public string Command { get; }

    public UpdateScript(int version, string command)
    {
      Version = version;
      Command = command;
    }
  }
}
