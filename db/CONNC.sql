-- Schema of database CONNC: the MinUser table and the functions that src/Postgres.cs calls.

create table MinUser (
    User_Id uuid primary key,
    User_Currency integer not null default 0,
    User_Name varchar not null,
    User_Password varchar not null,
    Mod_User varchar not null
);

-- Adds a user with User_Currency 0; returns 0.
create function Create_MinUser(id uuid, name varchar, password varchar, moduser varchar)
returns integer language plpgsql as $$
begin
    insert into MinUser (User_Id, User_Currency, User_Name, User_Password, Mod_User)
    values (id, 0, name, password, moduser);
    return 0;
end $$;

-- Updates the user only while User_Currency still equals concur, and counts the change;
-- returns 0 when a row was updated, 1 for a stale or unknown record.
create function Update_MinUser(id uuid, concur integer, name varchar, password varchar, moduser varchar)
returns integer language plpgsql as $$
begin
    update MinUser
    set User_Name = name, User_Password = password, Mod_User = moduser,
        User_Currency = User_Currency + 1
    where User_Id = id and User_Currency = concur;
    if found then
        return 0;
    end if;
    return 1;
end $$;
