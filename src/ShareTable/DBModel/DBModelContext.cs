/*
 * Entity Framework Core context over PostgreSQL that exposes the six tables and declares their
 * composite keys; every DAO creates its own instance.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace DBModel
{
    public class DBModelContext : DbContext
    {
        public DbSet<actPay> actPay { get; set; }
        public DbSet<actPay1> actPay1 { get; set; }
        public DbSet<actPayVisa> actPayVisa { get; set; }
        public DbSet<actPayVisa1> actPayVisa1 { get; set; }
        public DbSet<tsbPay> tsbPay { get; set; }
        public DbSet<tsbPayDtl> tsbPayDtl { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Reads the DBModel connection string from application configuration when the context
            // is configured, so that entry must exist.
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["DBModel"].ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The property order in each HasKey is the order in which the DAOs must pass values to
            // Find.
            modelBuilder.Entity<actPay>().HasKey(x => new { x.acmYear, x.acmNo, x.acpPayYear, x.acpPayNo });
            modelBuilder.Entity<actPay1>().HasKey(x => new { x.acmYear, x.acmNo, x.acpPayYear, x.acpPayNo, x.acpPayNo1 });
            modelBuilder.Entity<actPayVisa>().HasKey(x => new { x.acmYear, x.acmNo, x.acvNo, x.acmNo1, x.acvNo1, x.acmNo2, x.acvNo2, x.acpPayYear, x.acpPayNo, x.acvSubNo });
            // Removing the base type maps actPayVisa1 as its own entity and table, so queries on
            // actPayVisa never return actPayVisa1 rows despite the class inheritance.
            modelBuilder.Entity<actPayVisa1>().HasBaseType((string)null).HasKey(x => new { x.acmYear, x.acmNo, x.acvNo, x.acmNo1, x.acvNo1, x.acmNo2, x.acvNo2, x.acpPayYear, x.acpPayNo, x.acvSubNo, x.acpPayNo1, x.acvSubNo1 });
            modelBuilder.Entity<tsbPay>().HasKey(x => new { x.tsbYear, x.tsbApplyNo, x.tsbDecideNo, x.tsbPayYear, x.tsbPayNo });
            modelBuilder.Entity<tsbPayDtl>().HasKey(x => new { x.tsbYear, x.tsbApplyNo, x.tsbApplySeq, x.tsbDecideNo, x.tsbDecideSeq, x.tsbPayYear, x.tsbPayNo });
        }
    }
}
