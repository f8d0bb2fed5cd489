-- SQL Server's stand-in: the program's SQL is T-SQL and SQL Server does not run here, so PostgreSQL hosts the
-- database and this file gives it the few T-SQL pieces that SQL uses. Run as a superuser in the app's database,
-- before src/Database/schema.sql. Safe to run again.
create or replace function isnull(anycompatible, anycompatible) returns anycompatible language sql immutable as 'select coalesce($1, $2)';
create or replace function getdate() returns timestamp language sql stable as 'select localtimestamp';
create or replace function scope_identity() returns bigint language sql volatile as 'select lastval()';

-- '+' joins strings (varchar columns take it through text).
drop operator if exists + (text, text);
create operator + (leftarg = text, rightarg = text, function = textcat);

-- LIKE on an integer column (BookingNo) against text.
create or replace function integer_like(integer, text) returns boolean language sql immutable as 'select $1::text like $2';
drop operator if exists ~~ (integer, text);
create operator ~~ (leftarg = integer, rightarg = text, function = integer_like);

-- Flags are int 0/1 like bit: boolean parameters are stored into them.
update pg_cast set castcontext = 'a' where castsource = 'boolean'::regtype and casttarget = 'integer'::regtype;
